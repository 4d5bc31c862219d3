namespace UI
{
    /// <summary>
    /// What the running task may still do with the current chat account; JudgeWangAccount sets it.
    /// </summary>
    public class TaskThread
    {
        public static bool AllowEnshrineShop = false;
        public static bool AllowEnshrineProduct = false;
    }
}
