namespace A {
    using System;
    using System.Threading;
    using System.ComponentModel;

    public partial class YMN : KMN, XJN, IDisposable, GJN, ZJN, AJN, IAsyncResult, ZALRELIN.Device.IAsyncTaskEvents, NJN {

        private OMN workCallback;
        protected Object aa;
        private Int32 totalSteps;
        private Int32 currentStep;
        private Double stepProgress;
        private XJN[] waitedTasks;
        private TJN scheduler;
        private XJN sequenceTask;
        [ThreadStatic]
        private static XJN runningTask;
        private Boolean autoStart = true;

        public YMN() {
        }

        public YMN(ZALRELIN.Device.SyncCompletedHandler completed, Object userValue) : base(completed, userValue) {
        }

        public YMN(String taskId, ZALRELIN.Device.SyncCompletedHandler completed, Object userValue) : base(taskId, completed, userValue) {
        }

        public YMN(OMN work, Object state) : this(String.Empty, work, state) {
        }

        public YMN(String name, OMN work, Object state) : this(name, work, state, null, YAN.I) {
        }

        public YMN(String name, OMN work, Object state, ZALRELIN.Device.SyncCompletedHandler completed, Object userValue) : base(name, completed, userValue) {
            workCallback = work;
            aa = state;
        }

        public YMN(OMN work, Object state, ZALRELIN.Device.SyncCompletedHandler completed, Object userValue) : this(String.Empty, work, state, completed, userValue) {
        }

        /// <summary>
        /// Creates a simple task from a ThreadPool like callback.
        /// </summary>
        /// <param name="name">the name of the task</param>
        /// <param name="callback">the callback that represents the task</param>
        /// <param name="callbackState">the value given to the callback</param>
        /// <param name="completed">the work Synchronization completed handler</param>
        /// <param name="userValue">the work user value to be given to work completed handler</param>
        /// <returns>an YMN that must be run at convenience</returns>
        public static YMN FromThreadPool(String name, System.Threading.WaitCallback callback, Object callbackState, ZALRELIN.Device.SyncCompletedHandler completed, Object userValue) {
            // The task's own state is ignored and the captured callback state is passed; a
            // callback that returns counts as success.
            OMN work = (task, state) => {
                callback(callbackState);
                return true;
            };
            return new YMN(name, work, null, completed, userValue);
        }

        /// <summary>
        /// Creates a simple task from a ThreadStart.
        /// </summary>
        /// <param name="name">the name of the task</param>
        /// <param name="callback">the callback that represents the task</param>
        /// <param name="completed">the work Synchronization completed handler</param>
        /// <param name="userValue">the work user value to be given to work completed handler</param>
        /// <returns>an YMN that must be run at convenience</returns>
        public static YMN FromThreadPool(String name, System.Threading.ThreadStart callback, ZALRELIN.Device.SyncCompletedHandler completed, Object userValue) {
            OMN work = (task, state) => {
                callback();
                return true;
            };
            return new YMN(name, work, null, completed, userValue);
        }

        public static YMN FromThreadPool(String name, YRN callback, ZALRELIN.Device.SyncCompletedHandler completed, Object userValue) {
            OMN work = (task, state) => callback(task);
            return new YMN(name, work, null, completed, userValue);
        }

        public static YMN FromThreadPool(String name, OMN work, Object state, ZALRELIN.Device.SyncCompletedHandler completed, Object userValue) {
            return new YMN(name, work, state, completed, userValue);
        }

        protected override void UQ() {
            base.UQ();
            CB = MJN.I;
        }

        public override void DL() {
            base.DL();
            YV();
        }

        /// <summary>
        /// Cancelling also cancels the sequence task this task was run with.
        /// </summary>
        public void DB() {
            DL();
            XJN sequenceTask = this.sequenceTask;
            if (sequenceTask != null) {
                sequenceTask.DL();
            }
        }

        /// <summary>
        /// Cancels every task currently waited on, so cancelling the parent releases its waits.
        /// </summary>
        public void YV() {
            XJN[] waitedTasks = this.waitedTasks;
            if (waitedTasks != null) {
                foreach (XJN task in waitedTasks) {
                    task.DL();
                }
            }
        }

        protected override void PW(ZALRELIN.Device.SyncCompletedEventArgs syncArgs) {
            YV();
            base.PW(syncArgs);
        }

        protected override void XW(System.EventArgs e) {
            base.XW(e);
            // A task that never started is finished on a pool thread so the caller is not blocked.
            if (CB == MJN.I) 
                new System.Threading.WaitCallback(this.BaseFinish).BeginInvoke(null, null, YAN.I);
        }

        private void BaseFinish(Object state) {
            base.FV();
        }

        /// <summary>
        /// Only non-empty error details overwrite the current ones, and an exception is kept only
        /// for an unsuccessful result.
        /// </summary>
        protected virtual void KQ(XAN result) {
            if (result.ErrorCode != 0) {
                be = result.ErrorCode;
            }
            if (!String.IsNullOrEmpty(result.ErrorText)) {
                bf = result.ErrorText;
            }
            if (!result.IsSuccessCompleted && result.Error != null) {
                bg = result.Error;
            }
        }

        /// <summary>Start a synchronously step</summary>
        /// <param name="stepName">step name</param>
        /// <param name="stepValues">step values</param>
        /// <param name="elementName">an element name if task must wait an element to notify step end</param>
        /// <param name="share">share of progress given to the step</param>
        /// <returns>asynchronous step</returns>
        public YJN LB(String stepName, IAN stepValues, String elementName, Double share) {
            return new YMN.StepScope(this, null, stepName, stepValues, elementName, share);
        }

        /// <summary>Send an asynchronous step</summary>
        /// <param name="stepName">step name</param>
        /// <param name="stepValues">step values</param>
        /// <returns><c>true</c> unless anyone set cancel state</returns>
        public Boolean WB(String stepName, IAN stepValues) {
            return WB(stepName, stepValues, String.Empty);
        }

        /// <summary>Send an asynchronous step</summary>
        /// <param name="stepName">step name</param>
        /// <param name="stepValues">step values</param>
        /// <param name="elementName">an element name if task must wait an element to notify step end</param>
        /// <returns><c>true</c> unless anyone set cancel state</returns>
        public Boolean WB(String stepName, IAN stepValues, String elementName) {
            ZALRELIN.Device.AsyncTaskStepEventArgs es = new ZALRELIN.Device.AsyncTaskStepEventArgs(this, null, stepName, stepValues, elementName, JJN.I);
            QB(es);
            return !es.Cancel;
        }

        /// <summary>Send an asynchronous step</summary>
        /// <param name="stepName">step name</param>
        /// <param name="stepValues">step values</param>
        /// <param name="elementName">an element name if task must wait an element to notify step end</param>
        /// <param name="cancel">cancel state value to give; may be updated</param>
        /// <param name="userValue">returns user value given/changed while step run</param>
        /// <returns><c>true</c> unless anyone set cancel state</returns>
        public Boolean WB(String stepName, IAN stepValues, String elementName, Boolean cancel, out Object userValue) {
            ZALRELIN.Device.AsyncTaskStepEventArgs es = new ZALRELIN.Device.AsyncTaskStepEventArgs(this, null, stepName, stepValues, elementName, JJN.I);
            es.Cancel = cancel;
            QB(es);
            userValue = es.UserValue;
            return !es.Cancel;
        }

        /// <summary>Send an asynchronous step</summary>
        /// <param name="workName">step name</param>
        /// <param name="button">step values</param>
        /// <param name="status">status to give with handler</param>
        public void QB(String workName, IAN button, JJN status) {
            if (!String.IsNullOrEmpty(workName)) {
                QB(new ZALRELIN.Device.AsyncTaskStepEventArgs(this, null, workName, button, String.Empty, status));
            }
        }

        /// <summary>Send an asynchronous step</summary>
        /// <param name="workName">step name</param>
        /// <param name="button">step values</param>
        /// <param name="share">share of progress when notify</param>
        /// <param name="progressPercent">percent of progress before the step; a range of 1-100</param>
        /// <param name="status">status to give with handler</param>
        public void QB(String workName, IAN button, Double share, Double progressPercent, JJN status) {
            if (share > 0) {
                // With progress 30 and share 0.25, progress becomes min(100, 30 + 25) = 55; the
                // event is raised only when the integer value changes.
                Double d = Math.Min(100d, progressPercent + share * 100);
                Int32 p = (Int32)d;
                if (p != bd) {
                    IW(p);
                }
                stepProgress = d;
            }
            if (!String.IsNullOrEmpty(workName)) {
                QB(new ZALRELIN.Device.AsyncTaskStepEventArgs(this, null, workName, button, String.Empty, status));
            }
        }

        /// <summary>Send an asynchronous step</summary>
        /// <param name="workName">step name</param>
        /// <param name="button">step values</param>
        /// <param name="share">share of progress when notify</param>
        /// <param name="progressPercent">percent of progress before the step; a range of 1-100</param>
        /// <param name="status">status to give with handler</param>
        public void QB(String workName, IAN button, Double share, Int32 progressPercent, JJN status) {
            QB(workName, button, share, (Double)progressPercent, status);
        }

        /// <summary>Send an asynchronous step</summary>
        /// <param name="progressPercent">percent of progress before the step; a range of 1-100</param>
        /// <param name="share">share of progress when notify</param>
        public void QB(Int32 progressPercent, Double share) {
            QB(String.Empty, IAN.I, share, progressPercent, JJN.I);
        }

        /// <summary>Send an asynchronous step</summary>
        /// <param name="share">share of progress when notify</param>
        public void QB(Double share) {
            // A stored progress more than one point away from the reported one is reset to it.
            if (Math.Abs(stepProgress - bd) >= 1d) {
                stepProgress = bd;
            }
            QB(String.Empty, IAN.I, share, stepProgress, JJN.I);
        }

        /// <summary>Start asynchronously again an other task</summary>
        /// <param name="u">asynchronous task</param>
        /// <param name="percentAtEnd">share of progress given to the other task</param>
        /// <returns>true if the other asynchronous task was started with success</returns>
        public Boolean BB(XJN u, Double percentAtEnd) {
            return BB(u, -1, String.Empty, IAN.I, String.Empty, percentAtEnd);
        }

        /// <summary>Start asynchronously again an other task</summary>
        /// <param name="u">asynchronous task</param>
        /// <param name="waitMaxTime">timeout while task is running</param>
        /// <param name="workName">step name</param>
        /// <param name="button">step values</param>
        /// <param name="text">an element name if task must wait an element to notify step end</param>
        /// <param name="percentAtEnd">share of progress given to the other task</param>
        /// <returns>true if the other asynchronous task was started with success</returns>
        public Boolean BB(XJN u, Int32 waitMaxTime, String workName, IAN button, String text, Double percentAtEnd) {
            // Nothing happens if this task is cancelled, the child is null, the child is this
            // task, or the child is cancelled; the checks repeat after the begin step because a
            // step handler may cancel.
            if (!ZL && u != null && u != this) {
                if (!u.ZL) {
                    XJN[] tasks = new XJN[] {
                        u
                    };
                    using (new YMN.StepScope(this, u, workName, button, text, percentAtEnd)) {
                        if (!ZL) {
                            if (!u.ZL) {
                                if (tasks != null) {
                                    waitedTasks = tasks;
                                }
                                else {
                                    waitedTasks = new XJN[] {
                                        u
                                    };
                                }
                                XAN result = OTN.I;
                                try {
                                    Boolean z;
                                    // A child of the richer task type is waited with this task as
                                    // sequence so it can run through the same scheduler.
                                    ZJN i = GAN.I(u);
                                    if (i != null) {
                                        z = i.VB(this, waitMaxTime);
                                    }
                                    else {
                                        z = u.VB(waitMaxTime);
                                    }
                                    if (z) {
                                        result = u.HB(0);
                                    }
                                    return z;
                                }
                                finally {
                                    // Error details of the child are copied only once it is
                                    // completed, and the waited list is reset even if the wait
                                    // throws.
                                    if(u.IsCompleted && result != null)
                                        KQ(result);
                                    waitedTasks = LTN.I;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>Start asynchronously again an other task</summary>
        /// <param name="u">asynchronous task</param>
        /// <param name="workName">name of step launching other task</param>
        /// <param name="button">values of step launching other task</param>
        /// <param name="percentAtEnd">share of progress given to the other task</param>
        /// <returns>true if the other asynchronous task was started with success</returns>
        public Boolean BB(XJN u, String workName, IAN button, Double percentAtEnd) {
            return BB(u, -1, workName, button, String.Empty, percentAtEnd);
        }

        /// <summary>Start asynchronously again an other task</summary>
        /// <param name="u">asynchronous task</param>
        /// <param name="waitMaxTime">timeout while task is running</param>
        /// <param name="progressPercent">share of progress given to the other task</param>
        /// <returns>true if the other asynchronous task was started with success</returns>
        public Boolean BB(XJN u, Int32 waitMaxTime, Double progressPercent) {
            return BB(u, waitMaxTime, String.Empty, IAN.I, String.Empty, progressPercent);
        }

        /// <summary>start asynchronously again an other task</summary>
        /// <param name="u">asynchronous task</param>
        /// <param name="waitMaxTime">timeout while task is running</param>
        /// <returns>true if the other asynchronous task was started with success</returns>
        public Boolean BB(XJN u, Int32 waitMaxTime) {
            return BB(u, waitMaxTime, String.Empty, IAN.I, String.Empty, DefaultChildShare);
        }

        /// <summary>start asynchronously again an other task</summary>
        /// <param name="u">asynchronous task</param>
        /// <returns>true if the other asynchronous task was started with success</returns>
        public Boolean BB(XJN u) {
            return BB(u, -1, String.Empty, IAN.I, String.Empty, DefaultChildShare);
        }

        /// <summary>wait this task with an other task given as sequence</summary>
        /// <param name="u">asynchronous task</param>
        /// <param name="waitMaxTime">timeout while task is running</param>
        /// <returns>true if the task was completed with success</returns>
        public Boolean VB(XJN u, Int32 waitMaxTime) {
            // The previous sequence task is restored afterwards so nested waits leave it
            // unchanged.
            XJN v = sequenceTask;
            try {
                sequenceTask = u;
                return VB(waitMaxTime);
            }
            finally {
                sequenceTask = v;
            }
        }

        /// <summary>Wait several asynchronous tasks and return true if there are all in a completed state</summary>
        /// <param name="tasks">asynchronous tasks to wait</param>
        /// <returns>true if all tasks are completed</returns>
        public Boolean YV(params XJN[] tasks) {
            return YV(tasks, -1);
        }

        /// <summary>Wait several asynchronous tasks and return true if there are all in a completed state within a timeout</summary>
        /// <param name="tasks">asynchronous tasks to wait</param>
        /// <param name="waitMaxTime">timeout of the wait</param>
        /// <returns>true if all tasks are completed</returns>
        public Boolean YV(XJN[] tasks, Int32 waitMaxTime) {
            // An empty array returns false; null entries and finished tasks are not waited on.
            Boolean r = false;
            if (ZL) {
                return false;
            }
            waitedTasks = tasks;
            try {
                Int32 count = 0;
                foreach (XJN task in tasks) {
                    if (task != null && !task.IsCompleted) {
                        count++;
                    }
                }
                if (count > 0) {
                    System.Threading.WaitHandle[] handles = new System.Threading.WaitHandle[count];
                    Int32 i = 0;
                    foreach (XJN task in tasks) {
                        if (task != null && !task.IsCompleted) {
                            handles[i] = task.AsyncWaitHandle;
                            ++i;
                        }
                    }
                    Int32 delay;
                    // Waits in slices of at most 200 ms, or the timeout if it is below one second,
                    // so cancellation of this task is checked between slices.
                    if (waitMaxTime > 0 && waitMaxTime < 1000)
                        delay = waitMaxTime;
                    else
                        delay = 200;
                    Int32 tickBegin = System.Environment.TickCount;
                    while (!ZL && !(r = System.Threading.WaitHandle.WaitAll(handles, delay, true))) {
                        // A positive timeout ends the loop once elapsed; zero or negative waits
                        // until all finish or this task is cancelled.
                        if (waitMaxTime > 0 && System.Environment.TickCount - tickBegin > waitMaxTime)
                            break;
                    }
                }
                else
                    r = (tasks.Length > 0);
            }
            finally {
                waitedTasks = LTN.I;
            }
            return r;

        }

        /// <summary>Wait until one of several asynchronous tasks is completed</summary>
        /// <param name="tasks">asynchronous tasks to wait</param>
        /// <returns>first completed task</returns>
        public XJN hb(params XJN[] tasks) {
            return hc(tasks, -1);
        }

        /// <summary>Wait until one of several asynchronous tasks is completed within a timeout</summary>
        /// <param name="tasks">asynchronous tasks to wait</param>
        /// <param name="waitMaxTime">timeout of the wait</param>
        /// <returns>first completed task</returns>
        public XJN hc(XJN[] tasks, Int32 waitMaxTime) {
            if (ZL) {
                return null;
            }
            waitedTasks = tasks;
            try {
                // One extra handle is this task's own, so cancelling or completing it also ends
                // the wait; in that case, or on timeout, no task is returned.
                System.Threading.WaitHandle[] handles = new System.Threading.WaitHandle[tasks.Length + 1];
                Int32 count = 0;
                foreach (XJN task in tasks) {
                    handles[count] = task.AsyncWaitHandle;
                    ++count;
                }
                handles[count] = AsyncWaitHandle;
                Int32 index = System.Threading.WaitHandle.WaitAny(handles, waitMaxTime, true);
                if (index >= 0 && index < tasks.Length && index != System.Threading.WaitHandle.WaitTimeout)
                    return tasks[index];
                return HAN.I;
            }
            finally {
                waitedTasks = LTN.I;
            }
        }

        /// <summary>Run or wait this asynchronous task and return true if task is in a completed state</summary>
        /// <returns>true if task is completed</returns>
        public Boolean OB() {
            return OB(HAN.I);
        }

        /// <summary>Run or wait this asynchronous task and return true if task is in a completed state</summary>
        /// <param name="sequence">a task to give as sequence while this task runs</param>
        /// <returns>true if task is completed</returns>
        public Boolean OB(XJN sequence) {
            try {
                // A task not yet started, or only scheduled, is run here; an already started task
                // is only waited on.
                TJN handOff = null;
                Boolean runHere = false;
                lock (AW) {
                    if (CB == MJN.I || CB == MJN.Z) {
                        sequenceTask = sequence;
                        TJN u = FindScheduler(sequence);
                        // A task held by a scheduler other than the one of the sequence is handed to
                        // its own scheduler and awaited, which avoids running it twice.
                        if (scheduler != null && scheduler != u) {
                            CB = MJN.Z;
                            handOff = scheduler;
                        }
                        else {
                            CB = MJN.DL;
                            runHere = true;
                        }
                    }
                }
                if (handOff != null) {
                    handOff.BL(true);
                    return VB();
                }
                if (runHere)
                    return RunNow();
                return VB();
            }
            finally {
                // The sequence is only valid during this call and is always cleared afterwards.
                sequenceTask = HAN.I;
            }
        }

        /// <summary>
        /// Walks up the chain of sequence tasks and returns the first scheduler found, or null if
        /// none has one.
        /// </summary>
        private TJN FindScheduler(XJN task) {
            ZJN h = GAN.I(task);
            while (h != null) {
                AJN y = QTN.I(h);
                if (y != null) {
                    if (y.AB != null)
                        return y.AB;
                }
                h = GAN.I(h.JB);
            }
            return null;
        }

        private Boolean RunNow() {
            Execute(aa);
            return EB;
        }

        public Boolean YV(Boolean complete, Boolean cancelled, Int32 errorCode, String errorText, System.Exception error) {
            // Success can only be cleared here, never set back once lost.
            Succeeded = Succeeded & complete;
            ZL = cancelled;
            if (!complete) {
                be = errorCode;
                bf = errorText;
                bg = error;
            }
            if (CB == MJN.I || CB == MJN.Z) {
                return OB(HAN.I);
            }
            return VB();
        }

        private Boolean Start(Boolean synchronously) {
            Boolean started = false;
            if (synchronously) {
                Execute(aa);
                started = EB;
            }
            else {
                CB = MJN.DL;
                // The queue result is ignored and the task is reported as started in any case.
                Boolean r = System.Threading.ThreadPool.QueueUserWorkItem(this.Execute, aa);
                started = true;
            }
            return started;
        }

        public Boolean EV() {
            Boolean started = false;
            // Taken under the lock so two callers cannot both start the same unscheduled task.
            lock (AW) {
                MJN state = CB;
                
                switch (state) {
                    case MJN.Z: 
                        if (scheduler != null) {
                            scheduler.BL(false);
                            started = true;
                        }
                        break;
                        
                    case MJN.I: 
                        CB = MJN.DL;
                        // Runs on its own background thread, so a running task does not keep the
                        // process alive.
                        Thread thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.Execute));
                        thread.IsBackground = true;
                        thread.Start(aa);
                        started = true;
                        break;
                }
            }

            return started;
        }

        private void StartIfAutomatic() {
            if (autoStart)
                PL();
        }

        public Boolean PL() {
            Boolean started = false;
            lock (AW) {
                MJN state = CB;

                switch (state) {
                    case MJN.Z:
                        if (scheduler != null) {
                            scheduler.BL(false);
                            started = true;
                        }
                        break;

                    case MJN.I:
                        started = Start(false);
                        break;
                }
            }

            return started;
        }

        public Boolean PL(Boolean wait) {
            if (wait)
                return OB();
            Boolean r = PL();
            // Without waiting the result is always true, whether or not the task was started.
            return true;
        }

        public void KV() {
            if (CB == MJN.I) {
                CB = MJN.Z;
            }
        }

        public Boolean PB(TJN owner) {
            // Only a task not yet started can be given to a scheduler; it is then marked as
            // scheduled.
            Boolean assigned = CB == MJN.I;
            if (assigned) {
                scheduler = owner;
                CB = MJN.Z;
            }
            return assigned;
        }

        public Boolean SB(TJN owner, Boolean synchronously) {
            if (CB == MJN.Z) {
                // Only the scheduler that owns the task may start it.
                if (scheduler == owner) {
                    return Start(synchronously);
                }
            }
            return false;
        }

        /// <summary>
        /// The field is cleared before notifying the owner, so a re-entrant call does not release
        /// twice.
        /// </summary>
        private void ReleaseScheduler() {
            TJN owner = scheduler;
            if (owner != null) {
                scheduler = WTN.I;
                owner.PL(this);
            }
        }

        protected override void XB(Delegate handler) {
            base.XB(handler);
            StartIfAutomatic();
        }

        public Boolean NB(XJN u, String workName, IAN button, Double percentAtEnd) {
            return NB(u, workName, button, String.Empty, percentAtEnd);
        }

        public Boolean NB(XJN u, String workName, IAN button, String text, Double percentAtEnd) {
            ZJN i = GAN.I(u);
            // The richer task type is run in place; other tasks are only waited on.
            if (i != null)
                return NB(i, workName, button, text, percentAtEnd); 
            return BB(u, -1, workName, button, text, percentAtEnd);
        }

        public Boolean NB(XJN u) {
            return NB(u, String.Empty, IAN.I, String.Empty, DefaultChildShare);
        }

        public Boolean NB(YMN u) {
            return NB((ZJN)u, String.Empty, IAN.I, String.Empty, DefaultChildShare);
        }

        public Boolean NB(XJN u, Double percentAtEnd) {
            return NB(u, String.Empty, IAN.I, String.Empty, percentAtEnd);
        }

        public Boolean NB(ZJN u, String workName, IAN button, String text, Double percentAtEnd) {
            if (u != null && u != this) {
                if (!ZL) {
                    if (!u.ZL) {
                        using (new YMN.StepScope(this, u, workName, button, text, percentAtEnd)) {
                            if (!ZL && !u.ZL) {
                                try {
                                    waitedTasks = new XJN[] {
                                        u
                                    };
                                    // The child runs with this task as sequence so it uses the
                                    // same scheduler; its result is copied back even if the run
                                    // throws.
                                    return u.OB(this);
                                }
                                finally {
                                    waitedTasks = LTN.I;
                                    XAN result = u.HB(-1);
                                    if (result != null)
                                        KQ(result);
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs on the worker thread; state goes to running, then completed and finally finished,
        /// and the thread's previous running task is restored even if the work throws.
        /// </summary>
        private void Execute(Object state) {
            CB = MJN.LL;
            totalSteps = 0;
            currentStep = 0;
            // The thread-static running task is saved and restored so nested tasks on one thread
            // each see themselves as running.
            XJN previousTask = runningTask;
            runningTask = this;
            try {
                if (KB) {
                    OW();
                    if (KB) {
                        if (Progress == 0)
                            IW(0);
                    }
                    if (KB) {
                        // Each stage's result is ANDed in, so one failing stage keeps the task
                        // unsuccessful while later stages are skipped once the task stops being
                        // runnable.
                        Succeeded = Succeeded & I(state);
                    }
                    if (KB && workCallback != null) {
                        Succeeded = Succeeded & workCallback(this, state);
                    }
                    if (KB) {
                        if (Succeeded) {
                            // A successful run always ends at 100 percent even if the callback
                            // never reported it.
                            if (Progress < 100) {
                                IW(100);
                            }
                        }
                    }
                }
            }
            catch (System.Exception e) {
                bg = e;
                bf = e.Message;
                JKN.I(String.Format(TAN.I(30), FB), MKN.HL);
                // Logs every exception in the inner chain with message and stack trace, separated
                // by a marker line.
                while (e != null) {
                    JKN.I(e.Message, MKN.TL);
                    JKN.I(e.StackTrace, MKN.TL);
                    e = e.InnerException;
                    if (e != null)
                        JKN.I(TAN.I(79), MKN.HL);
                }
                // A failure status replaces any status other than the one kept at WL.
                if (bc != JJN.WL)
                    bc = JJN.DL;
            }
            finally {
                CB = MJN.WL;
                // Completion handlers run inside their own try so a throwing handler is logged and
                // the scheduler is still released.
                ZALRELIN.Device.SyncCompletedEventArgs syncArgs = base.YV(bc);
                try {
                    IB(syncArgs);
                    PW(syncArgs);
                }
                catch (System.Exception ex) {
                    JKN.I(ex);
                }
                // The scheduler is released after completion handlers so it sees the task as done
                // before its next task starts.
                ReleaseScheduler();
                runningTask = previousTask;
                CB = MJN.QL;
            }
        }

        protected virtual void OW() {
        }

        protected virtual Boolean I(Object state) {
            return Succeeded;
        }

        protected virtual void IB(ZALRELIN.Device.SyncCompletedEventArgs syncArgs) {
        }

        protected override void RB(XAN result) {
            CB = MJN.WL;
            base.RB(result);
            ReleaseScheduler();
        }

        protected void YV(Int32 percentChanged) {
            if (totalSteps > 0) {
                Int32 i = Math.Min(100, percentChanged);
                // With 4 total steps, current step 2 and a sub-progress of 50, progress is (200 +
                // 50) / 4 = 62, capped at 100; nothing happens until a step count is set.
                Int32 d = Math.Min(100, (currentStep * 100 + i) / totalSteps);
                IW(d);
            }
        }

        protected void YV(Object sender, System.ComponentModel.ProgressChangedEventArgs e) {
            YV(e.ProgressPercentage);
        }

        public void CV() {
            if (currentStep < totalSteps) {
                currentStep++;
                // With 4 total steps, finishing step 3 gives 300 / 4 = 75; progress is raised
                // only, and calls past the last step are ignored.
                Int32 i = Math.Min(100, currentStep * 100 / totalSteps);
                if (i > Progress) {
                    IW(i);
                }
            }
        }

        public void EV(Int32 progressSubTask) {
            // The first added sub-step also counts the task itself, so the total starts from 1;
            // adding 3 to an unset total gives 4.
            if (totalSteps == 0) {
                totalSteps = 1;
            }
            totalSteps += progressSubTask;
        }

        public void UV() {
            if (totalSteps == 0) {
                totalSteps = 1;
            }
            totalSteps++;
        }

        public Int32 TotalSteps {
            get {
                return totalSteps;
            }
            set {
                totalSteps = value;
            }
        }

        public Int32 CurrentStep {
            get {
                return currentStep;
            }
        }

        public Double DefaultChildShare {
            get {
                if (totalSteps == 0) {
                    // Without declared steps a child gets all remaining progress; at 40 percent
                    // this is 0.6. With steps the share is 0 and child progress is mapped by step
                    // instead.
                    return (100d - Progress) / 100d;
                }
                return 0;
            }
        }

        public Double RemainingShare {
            get {
                return (100d - Progress) / 100d;
            }
        }

        public Object WorkState {
            get {
                return aa;
            }
        }

        public Boolean AutoStart {
            get {
               return autoStart;
            }
            set {
                autoStart = value;
            }
        }

        public Boolean IsScheduled {
            get {
                return CB == MJN.Z;
            }
        }

        public Boolean IsStarted {
            get {
                return !(CB == MJN.I);
            }
        }

        protected override void MB(System.EventArgs e) {
            base.MB(e);
            StartIfAutomatic();
        }

        public XJN JB {
            get {
                return sequenceTask;
            }
        }

        public TJN AB {
            get {
                return scheduler;
            }
        }

        public override Object QL {
            get {
                StartIfAutomatic();
                return base.QL;
            }
        }

        /// <summary>
        /// Reports a begin step on creation and an end step with the child's result on disposal,
        /// mapping child progress and steps onto the owner while it lives.
        /// </summary>
        private class StepScope : YJN, IDisposable {

            private YMN owner;
            private XJN child;
            private Int32 startProgress;
            private String stepName;
            private IAN stepValues;
            private String elementName;
            private Double share;
            private Boolean ended;

            public StepScope(YMN owner, XJN child, String stepName, IAN stepValues, String elementName, Double share) {
                if (child != null) {
                    // An empty step name falls back to the child's name so the step is still
                    // reported.
                    if (String.IsNullOrEmpty(stepName))
                        stepName = child.FB;
                    child.AsyncProgressChanged += new ZALRELIN.Device.IProgressChangedEventHandler(this.OnChildProgress);
                    child.StepChanged += new ZALRELIN.Device.IAsyncTaskStepEventHandler(this.OnChildStep);
                }
                this.owner = owner;
                this.child = child;
                this.stepName = stepName;
                this.stepValues = stepValues;
                // The owner's progress at scope start is the base that child progress and the
                // share are added to.
                startProgress = owner.Progress;
                this.share = share;
                this.elementName = elementName;
                if (!String.IsNullOrEmpty(stepName)) {
                    owner.QB(new ZALRELIN.Device.AsyncTaskStepEventArgs(owner, child, stepName, stepValues, elementName, JJN.I));
                }
            }

            public void Dispose() {
                Dispose(true);
                System.GC.SuppressFinalize(this);
            }

            private void Dispose(Boolean disposing) {
                if (disposing) {
                    I();
                }
            }

            public void I() {
                // Guarded so repeated Dispose calls unsubscribe and notify once only.
                if (!ended) {
                    ended = true;
                    JJN status = JJN.I;
                    XAN result = OTN.I;
                    XJN task = child;
                    if (task != null) {
                        // Handlers are removed before the end step is sent so late child events no
                        // longer reach the owner once the scope ends.
                        task.AsyncProgressChanged -= new ZALRELIN.Device.IProgressChangedEventHandler(OnChildProgress);
                        task.StepChanged -= new ZALRELIN.Device.IAsyncTaskStepEventHandler(OnChildStep);
                        // The child's result is read only when it is completed, so an unfinished
                        // child's end step carries the default status.
                        if (task.IsCompleted) {
                            XAN taskResult = task.HB(0);
                            result = taskResult;
                            if (taskResult != null)
                                status = taskResult.Status;
                        }
                    }
                    YMN u = owner;
                    if (share > 0 && (task == null || !task.ZL)) {
                        // With share 0.3 and start progress 40, the step ends at min(100, 40 + 30)
                        // = 70; progress is only raised, never lowered, and a cancelled child adds
                        // nothing.
                        Int32 progressSubTask = (Int32) Math.Round(100 * share);
                        Int32 d = Math.Min(100, startProgress + progressSubTask);
                        if (d > u.Progress) {
                            u.IW(d);
                        }
                    }
                    if (!String.IsNullOrEmpty(stepName) && u != null) {
                        ZALRELIN.Device.AsyncTaskStepEventArgs es;
                        if (result != null)
                            es = new ZALRELIN.Device.AsyncTaskStepEventArgs(u, task, stepName, stepValues, elementName, result);
                        else
                            es = new ZALRELIN.Device.AsyncTaskStepEventArgs(u, task, stepName, stepValues, elementName, status);
                        u.QB(es);
                    }
                    // Owner and child are cleared so the child events that still arrive find no
                    // owner and do nothing.
                    owner = PTN.I;
                    child = HAN.I;
                }
            }

            private void OnChildStep(Object sender, NAN e) {
                if (owner != null) {
                    if (!e.Handled) {
                        owner.QB(e);
                    }
                }
            }

            private void OnChildProgress(Object sender, SAN e) {
                if (owner != null) {
                    if (share > 0) {
                        // Loops only while the scaled target falls below the owner's progress;
                        // each pass rescales the share and start, then exits once progress can be
                        // raised or is already at the target.
                        while(true) {
                            // The child's progress is scaled by this step's share; with share 0.25
                            // and a child at 40, the owner gains round(10) points over the
                            // progress it had at step start.
                            Int32 progressSubTask = (Int32) Math.Round(e.WL * share);
                            Int32 d = Math.Min(100, startProgress + progressSubTask);
                            if (d > owner.Progress) {
                                owner.IW(d);
                                break;
                            }
                            else if (d >= owner.bd)
                                break;
                            else {
                                // The owner already reached the target, so the remaining share is
                                // rescaled from its current progress; with owner at 60 and share
                                // 0.5, share becomes 0.4 * 0.5 = 0.2 and the start moves to the
                                // owner's progress.
                                Double remaining = (100 - owner.Progress) / 100d;
                                share = remaining * share;
                                startProgress = owner.bd;
                            }
                        }
                    }
                    else if (owner != null) {
                        if (owner.totalSteps > 0) {
                            // The child's percent is clamped to 100 and added as a fraction of the
                            // owner's current step; with 4 steps, step 1 and child at 50, this
                            // gives (100 + 50) / 4 = 37.
                            Int32 i = Math.Min(100, e.WL);
                            Int32 d = Math.Min(100, (owner.currentStep * 100 + i) / owner.totalSteps);
                            if (d > owner.Progress) {
                                owner.IW(d);
                            }
                        }
                    }
                }
            }
        }
    }
}
