/*
 * Holds one shared instance, SVR. Its constructor creates an EMN processor with 5 and a
 * DownloadTaskManager that calls Started and Stopped as tasks join and leave. Started hands a task
 * to the processor through LL and then raises TaskStarted. Stopped calls WL and then raises
 * TaskRemoved. Both events fire whatever LL or WL returns.
 */
using ZALRELIN.Device;


namespace A {
    public class TaskService : CJN
    {
        private DownloadTaskManager taskManage;
        private HJN taskProcessor;

        public TaskService()
        {
            // The processor is built before the manager, because every task add calls Started,
            // which uses it.
            this.taskProcessor = new EMN(5);
            this.taskManage = new DownloadTaskManager(this);
        }


        /// <summary>
        /// Downloader.Download reaches the manager through this shared instance.
        /// </summary>
        public static readonly TaskService SVR = new TaskService();


        #region “I” - Task
        public void Started(FJN task)
        {
            bool b = this.taskProcessor.LL(task);
            // TaskStarted is raised after LL returns, whatever its result.
            this.OnTaskStarted(this, new LAN(task));
        }

        public void Stopped(FJN task)
        {
            bool b = this.taskProcessor.WL(task);
            // TaskRemoved is raised after WL returns, whatever its result.
            this.OnTaskRemoved(this, new LAN(task));
        }
        #endregion “I” - Task

        #region “I” - Event


        protected void OnTaskStarted(object sender, WAN e)
        {
            // The local copy keeps a handler that unsubscribes between the check and the call from
            // causing a null call.
            DAN handler = TaskStarted;
            if (handler != null)
                handler(sender, e);
        }

        public event DAN TaskStarted;

        protected virtual void OnTaskRemoved(object sender, WAN e)
        {
            DAN handler = TaskRemoved;
            if (handler != null)
                handler(sender, e);
        }

        public event DAN TaskRemoved;

        #endregion “I” - Event


        #region “P” - Property

        /// <summary>
        /// <para>MDescription:最大允许下载数</para>
        /// 
        /// <para>默认：5</para>
        /// </summary>
        public int MaxCount
        {
            get { return this.taskProcessor.OL; }
            // The new limit goes straight to the processor's OL.
            set { this.taskProcessor.OL = value; }
        }

        public UJN Task { get { return this.taskManage; } }



        public HJN TaskProcessor { get { return this.taskProcessor; } }

        #endregion “P” - Property

    }
}
