/*
 * Static references let worker-thread code reach these windows, for example to Invoke on Main or
 * TaskManage.
 */
namespace UI
{
    /// <summary>
    /// The program's shared windows.
    /// </summary>
    public static class FormPool
    {
        public static Main Main;
        public static PublishTask PublishTaskForm;
        public static TaskManage TaskManage;
        public static DelayMsgBox logined;
        public static DelayMsgBox FindedNewVersion;
    }
}
