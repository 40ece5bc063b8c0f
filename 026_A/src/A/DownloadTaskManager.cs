/*
 * Keeps the list of live download tasks and links it to TaskService. Adding a task subscribes to
 * its DV event and calls TaskService.Started. Removing a task, whether directly, through UJN.VL or
 * when DV fires, calls TaskService.Stopped. DL first looks for a task with the same local path,
 * file name and source URL; it adds a new task when none matches and restarts a match whose CB is
 * MJN.QL. Every lookup and change locks SyncRoot, which is the sync object of the inner List.
 */
using System;
using ZALRELIN.Device;


namespace A
{
    

    class DownloadTaskManager : TaskCollection<DownloadTask,FJN>, UJN
    {
        private const string TaskName = "Task";

        /// <summary>
        /// Receives the Started and Stopped calls from the add and remove hooks below.
        /// </summary>
        private TaskService Task;
        public DownloadTaskManager(TaskService task)
        {
            this.Task = task;
        }


        #region “I”  - IManagerOp
        /// <summary>
        /// Reads straight from the inner list, so an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public FJN this[int index] { get { return this.items[index]; } }
        /// <summary>
        /// Remove casts to DownloadTask, so a task of any other FJN type throws
        /// InvalidCastException.
        /// </summary>
        void UJN.VL(FJN task)
        {
            lock (SyncRoot)
            {
                this.Remove(task);
            }
        }


        /// <summary>
        /// 任务的状态变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnStateChanged(object sender, SyncCompletedEventArgs e)
        {
            lock (SyncRoot)
            {
                // RemoveItem runs OnRemoving, so a task that raises DV leaves the list and is also
                // reported to TaskService as stopped.
                this.RemoveItem(e.Task as DownloadTask);
            }
        }

        public override void OnAdding(DownloadTask item)
        {
            base.OnAdding(item);
            // The subscription lets a task take itself out of the manager once it raises DV.
            item.DV += new SyncCompletedHandler(OnStateChanged);
            // OnAdding runs before the list insert, so the processor and TaskStarted listeners see
            // the task before Count includes it.
            this.Task.Started(item);
        }

        public override void OnRemoving(DownloadTask item)
        {
            base.OnRemoving(item);


            // Runs before the task leaves the list, so TaskRemoved fires while the task is still
            // in the collection.
            this.Task.Stopped(item);
        }

        public override void OnAdded(DownloadTask item)
        {
            base.OnAdded(item);
        }

        public override void OnRemoved(DownloadTask item)
        {
            base.OnRemoved(item);
        }
        #endregion “I”  - IManagerOp

        #region “M” - Public


        public FJN DL(string localPath,string fileName,string resourceUrl,string linkUrl,BJN createDownloadMode, object data)
        {

            lock (SyncRoot)
            {
                // FindTask takes the same lock again; Monitor locks are re-entrant, so the nested
                // lock does not block.
                DownloadTask t = this.FindTask(localPath, fileName, resourceUrl);

                if (t == null)
                {
                    t = new DownloadTask(localPath, fileName, resourceUrl, linkUrl, createDownloadMode, data);

                    this.AddItem(t);

                }
                else
                {
                    // Only a match whose CB equals MJN.QL is restarted; in every other state the
                    // existing task is returned as it is.
                    if(t.CB == MJN.QL)
                        t.Start();
                }

                return t;
            }
        }

        /// <summary>
        /// 查找
        /// </summary>
        /// <param name="workPath"></param>
        /// <param name="fileName"></param>
        /// <param name="resourceUrl"></param>
        /// <returns></returns>
        public DownloadTask FindTask(string workPath, string fileName, string resourceUrl)
        {
            lock (SyncRoot)
            {
                DownloadTask task;
                // Enumerating the inner List while it changes would throw, which the lock on
                // SyncRoot prevents for callers that use the same lock.
                foreach (object obj in this)
                {
                    task = obj as DownloadTask;
                    if (task == null)
                        continue;

                    // The static string.Equals is an ordinal, case-sensitive comparison, and two
                    // nulls count as equal.
                    if (string.Equals(task.LocalPath, workPath))
                    {
                        if (string.Equals(task.FileName, fileName) && string.Equals(task.SourceUrl, resourceUrl))
                        {
                            return task;
                        }
                    }


                }
            }
            return null;
        }


        /// <summary>
        /// 停止所有下载
        /// </summary>
        public void StopAll()
        {
            lock (SyncRoot)
            {
                DownloadTask task;
                foreach (object obj in this)
                {
                    task = obj as DownloadTask;
                    // Calls DL on each entry while the lock is held.
                    task.DL();
                }
            }
        }


        void UJN.Clear()
        {
            // The base Clear removes items from the end through RemoveAt, so Stopped runs for each
            // task.
            Clear();
        }
        #endregion “M” - Public
    }
}
