/*
 * Holds one shared, mutable static counter that starts at zero.
 */
namespace LoginTORBETRO
{
    public static class CommonMethod
    {
        public static int autostep = 0;
    }
}
