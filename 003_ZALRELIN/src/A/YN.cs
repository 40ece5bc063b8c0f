/*
 * Runs a list of JN commands one after another on one connection as a single asynchronous
 * operation. Commands are added with YV, and PL starts them from index 0. Each reply goes to
 * OnTaskResponse, which passes it to the current command's SL. On a last page it adds that
 * command's weight, reports progress, and then starts the next command or completes. Complete
 * calls IL, then the extra handler, then base.PW. DL cancels the running request and every later
 * command.
 */
namespace A
{
    using UR = ZALRELIN.Device.Android.Connection;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android.Protocols.Packets;

    internal class YN : KMN, XJN, IAsyncResult, IAsyncTaskEvents, NJN, IDisposable
    {
        private UR connection;
        private List<JN> tasks;
        private XJN currentRequest;
        private int currentIndex;
        /// <summary>
        /// completedWeight is the sum of the weights of finished commands, and totalWeight is
        /// summed when index 0 starts.
        /// </summary>
        private int completedWeight;
        private int totalWeight;
        private SyncCompletedHandler completedHandler;

        public YN(UR connection, SyncCompletedHandler handler, object userState) : this(connection, handler, null, userState)
        {
        }

        private IQResponseType lastState = IQResponseType.response;

        /// <summary>
        /// handler goes to the base. completedHandler is called directly in Complete, after IL.
        /// </summary>
        public YN(UR connection, SyncCompletedHandler handler, SyncCompletedHandler completedHandler, object userState) : base(handler, userState)
        {
            this.connection = connection;
            tasks = new List<JN>();
            this.completedHandler = completedHandler;
        }

        public void YV(IQPacketType type, IQQuery query, IQResponseEventHandler responseHandler, object userState)
        {
            this.YV(new IQPacket(type, query), responseHandler, userState);
        }

        public void YV(IQPacket packet, IQResponseEventHandler responseHandler, object userState)
        {
            JN item = new JN(packet, responseHandler, userState);
            tasks.Add(item);
        }

        public void YV(IQPacket packet, IQResponseEventHandler responseHandler, object userState, int weight)
        {
            this.YV(packet, responseHandler, null, userState, weight);
        }

        public void YV(IQPacket packet, IQResponseEventHandler responseHandler, VJP progress, object userState, int weight)
        {
            JN item = new JN(packet, responseHandler, progress, null, userState, weight);
            tasks.Add(item);
        }

        /// <summary>
        /// A null task is ignored.
        /// </summary>
        public void YV(JN task)
        {
            if (task != null)
            {
                tasks.Add(task);
            }
        }

        private void OnTaskResponse(object sender, IQResponseEventArgs e)
        {
            JN task = this.CurrentTask;
            task.SL(sender, e);
            if (e.IsLastPage)
            {
                int nextIndex = currentIndex + 1;
                // Example: with weights 100 and 300, finishing the first command gives 100 * 100 /
                // 400 = 25 percent.
                completedWeight += task.jt;
                base.IW((completedWeight * 100) / totalWeight);
                lastState = e.State;
                // ZL is checked only between commands. When it is set, the remaining commands are
                // never started, and the result is cancelled args built from AsyncState rather
                // than from the reply.
                if (base.ZL)
                {
                    lastState = IQResponseType.cancelled;
                    this.Complete(this, new IQResponseEventArgs(lastState, base.AsyncState));
                }
                else if (nextIndex < tasks.Count)
                {
                    this.RunTask(nextIndex);
                }
                else
                {
                    // Only the last command's reply becomes the result. An error state in an
                    // earlier command does not stop the chain and does not reach the result.
                    this.Complete(sender, e);
                }
            }
        }

        private void Complete(object sender, IQResponseEventArgs e)
        {
            SyncCompletedEventArgs args = e.ToSyncCompletedEventArgs(base.AsyncState);
            this.IL(args);
            SyncCompletedHandler handler = this.completedHandler;
            if (handler != null)
            {
                handler(this, args);
            }
            base.PW();
        }

        public void PL()
        {
            this.RunTask(0);
        }

        private void RunTask(int index)
        {
            if (index < tasks.Count)
            {
                // totalWeight is summed only when index 0 starts, so commands added after that are
                // not counted.
                if (index == 0)
                {
                    totalWeight = 0;
                    foreach (JN task in tasks)
                    {
                        totalWeight += task.jt;
                    }
                }
                currentIndex = index;
                JN current = tasks[index];
                // The command's PL is given OnTaskResponse, so JN.SL is reached only through the
                // call in OnTaskResponse.
                currentRequest = current.PL(connection, new IQResponseEventHandler(this.OnTaskResponse));
                ((NJN) currentRequest).UB += new ProgressChangedEventHandler(this.OnTaskProgress);
                if (index == 0)
                {
                    base.IW(0);
                }
            }
            else
            {
                // With no commands, completion is queued on the thread pool, so PL returns before
                // any handler runs. It reports 100 percent and a response.
                ThreadPool.QueueUserWorkItem(new WaitCallback(this.OnNoTasks), base.AsyncState);
            }
        }

        private void OnNoTasks(object userState)
        {
            base.IW(100);
            this.Complete(null, new IQResponseEventArgs(IQResponseType.response, userState));
        }

        private void OnTaskProgress(object sender, ProgressChangedEventArgs e)
        {
            JN task = tasks[currentIndex];
            // Example: with 100 already completed, the current weight 300 and the current command
            // at 50 percent, progress is (100 + 150) * 100 / 400 = 62.
            base.IW(((completedWeight + ((e.ProgressPercentage * task.jt) / 100)) * 100) / totalWeight);
        }

        public override void DL()
        {
            base.DL();
            if (currentRequest != null)
            {
                currentRequest.DL();
            }
            // Commands that have already finished are left alone. Each later command gets DL, so a
            // TN among them calls KG on its item.
            for (int i = currentIndex + 1; i < tasks.Count; i++)
            {
                JN task = tasks[i];
                task.DL();
            }
        }

        private JN CurrentTask =>
            tasks[currentIndex];
    }
}
