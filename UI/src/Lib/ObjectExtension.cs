namespace UI.Lib
{
    public static class ObjectExtension
    {
        /// <summary>
        /// The object's text, or "" for null.
        /// </summary>
        public static string S(this object o)
        {
            return o == null ? "" : o.ToString();
        }
    }
}
