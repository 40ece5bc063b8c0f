/*
 * Base for an asynchronous task that records a status, result, error and progress and notifies
 * several kinds of subscriber. Completion flows from FV, where YV(JJN) builds
 * SyncCompletedEventArgs, into PW. PW sets w under base.I and, if it found the task not yet
 * complete, IL runs the AsyncCompleted handlers, the per-handler registrations (CV) and then the
 * DV subscribers, before the wait handle v is set. Cancellation through DL can be held off by
 * YV()/EV(Boolean) lock counts and, in some modes, completes the task on a pool thread. Late
 * subscribers get the current progress, step or completion replayed to them.
 */
namespace A {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Threading;
    using ZALRELIN.Device;
    
    
    [ComSourceInterfaces(typeof(ZALRELIN.Device.IAsyncTaskHandlers))]
    public abstract class KMN : VMN, XJN, IAsyncResult, ZALRELIN.Device.IAsyncTaskEvents, NJN, IDisposable {
        
        private String taskName;
        
        private Object context;
        
        private Object result;
        
        /// <summary>
        /// Volatile because DL, ZL and WaitForCompletion read it outside base.I.
        /// </summary>
        private volatile Boolean canceled;
        
        private volatile MJN mode;
        
        /// <summary>
        /// Starts as JJN.Z, the value Succeeded treats as success, so a task that finishes without
        /// setting a status reports success.
        /// </summary>
        internal JJN bc = JJN.Z;
        
        /// <summary>
        /// bd holds the last percentage recorded by GB (Progress); be, bf and bg back TW, WL and
        /// Error. UQ resets all four.
        /// </summary>
        internal Int32 bd;
        
        internal Int32 be;
        
        internal String bf;
        
        internal Exception bg;
        
        internal ZALRELIN.Device.IAsyncTaskCompletedEventHandler bh;
        
        private ProgressChangedEventHandler progressChanged;

        /// <summary>
        /// State passed back to each handler registered through YV(handler, state). It is keyed by
        /// the delegate, so registering the same handler twice keeps the first state.
        /// </summary>
        private Dictionary<ZALRELIN.Device.SyncCompletedHandler, Object> handlers = new Dictionary<ZALRELIN.Device.SyncCompletedHandler, Object>();
        
        private ZALRELIN.Device.IProgressChangedEventHandler asyncProgressChanged;
        
        private ZALRELIN.Device.IAsyncTaskStepEventHandler stepChanged;
        
        private ZALRELIN.Device.SyncCompletedHandler syncCompleted;
        
        /// <summary>
        /// Last step delivered to stepChanged; QB compares against it by reference so the same step
        /// is not raised twice.
        /// </summary>
        private NAN currentStep;
        
        /// <summary>
        /// While above zero, DL only records cancelPending; EV(Boolean) applies it once the count
        /// returns to zero.
        /// </summary>
        private Int32 cancelLockCount;
        
        private Boolean cancelPending;
        
        private EventHandler canceling;
        
        private EventHandler waiting;
        
        private EventHandler stateChanged;
        
        public KMN() {
        }
        
        public KMN(ZALRELIN.Device.SyncCompletedHandler handler, Object state) : 
                this(String.Empty, handler, state) {
        }
        
        public KMN(String name, ZALRELIN.Device.SyncCompletedHandler handler, Object state) {
            this.taskName = name;
            this.syncCompleted = handler;
            this.y = state;
        }
        
        /// <summary>
        /// Clears the step and cancels through DL when disposing and w is not yet set. It then
        /// forces canceled true, also when disposing is false, before the base disposes.
        /// </summary>
        protected override void Z(Boolean disposing) {
            this.currentStep = null;
            if (disposing) {
                if ((this.w == false)) {
                    this.DL();
                }
            }
            this.canceled = true;
            base.Z(disposing);
        }
        
        /// <summary>
        /// Returns the task to its initial state so it can run again. The status goes back to
        /// JJN.Z, progress, the error fields and w are cleared, and the wait event is reset under
        /// base.I so waiters block again. Result and context are kept.
        /// </summary>
        protected virtual void UQ() {
            object syncLock = base.I;
            Monitor.Enter(syncLock);
            try {
                this.currentStep = null;
                this.w = false;
                this.canceled = false;
                this.bc = JJN.Z;
                this.bd = 0;
                this.be = 0;
                this.bf = null;
                this.bg = null;
                ManualResetEvent waitEvent = this.v;
                if ((waitEvent != null)) {
                    waitEvent.Reset();
                }
            }
            finally {
                Monitor.Exit(syncLock);
            }
        }
        
        /// <summary>
        /// Cancels only a task that is neither complete nor already canceled. The status becomes WL
        /// and Canceling is raised before the wait handle is set, so woken waiters see the
        /// cancellation. In the default or MJN.Z mode, completion is then delivered on a thread
        /// pool thread through CompleteCallback; in other modes no completion is raised here.
        /// </summary>
        public virtual void DL() {
            if (((this.IsCompleted == false) 
                        && (this.canceled == false))) {
                if ((this.cancelLockCount == 0)) {
                    this.canceled = true;
                    this.bc = JJN.WL;
                    this.XW(EventArgs.Empty);
                    this.SignalWaitHandle();
                    if (((this.mode == default(MJN)) 
                                || (this.mode == MJN.Z))) {
                        ThreadPool.QueueUserWorkItem(new WaitCallback(this.CompleteCallback));
                    }
                }
                else {
                    this.cancelPending = true;
                }
            }
        }
        
        public Boolean IsCancelLocked {
            get {
                return (this.cancelLockCount > 0);
            }
        }
        
        /// <summary>
        /// Takes a cancel lock; pair each call with EV(Boolean).
        /// </summary>
        public void YV() {
            this.cancelLockCount++;
        }
        
        /// <summary>
        /// Only the release that returns the count to zero can apply a deferred cancel, and only if
        /// cancelIfPending is true. Example: YV, YV, then DL (deferred); the first EV(true) leaves
        /// 1 and does nothing, and the second reaches 0 and cancels.
        /// </summary>
        public void EV(Boolean cancelIfPending) {
            this.cancelLockCount--;
            if ((this.cancelLockCount == 0)) {
                if ((cancelIfPending 
                            && this.cancelPending)) {
                    this.DL();
                }
            }
        }
        
        private void CompleteCallback(Object state) {
            this.FV();
        }
        
        /// <summary>
        /// Longer timeouts are split into 200 ms waits so that cancellation or completion is
        /// noticed between slices; 1000 ms gives about five slices. The TickCount difference stays
        /// correct across the counter's wrap in unchecked arithmetic.
        /// </summary>
        public void TB(Int32 timeout) {
            if ((timeout <= 500)) {
                this.WaitForCompletion(timeout);
            }
            else {
                Int32 start = Environment.TickCount;
                while (((this.ZL == false) 
                            && ((this.IsCompleted == false) 
                            && ((Environment.TickCount - start) < timeout)))) {
                    this.WaitForCompletion(200);
                }
            }
        }
        
        public Boolean VB() {
            return this.VB(-1);
        }
        
        /// <summary>
        /// Raises Waiting, then blocks; VB() passes -1 to wait without limit. Returns EB, which is
        /// true only once w is set with a successful status, so a timeout and a failure look the
        /// same.
        /// </summary>
        public virtual Boolean VB(Int32 timeout) {
            this.MB(EventArgs.Empty);
            return this.WaitForCompletion(timeout);
        }
        
        /// <summary>
        /// After waiting, returns the real completion arguments if complete. Otherwise it builds
        /// arguments with JJN.LL, the status YV(Boolean) uses for a timeout.
        /// </summary>
        public XAN HB(Int32 timeout) {
            this.VB(timeout);
            if (this.IsCompleted) {
                return this.he();
            }
            return new ZALRELIN.Device.AsyncTaskCompletedEventArgs(this, this.y, this.QL, JJN.LL, this.TW, this.WL, this.Error);
        }
        
        /// <summary>
        /// The handle is fetched under base.I but waited on after the lock is released, because
        /// SignalWaitHandle needs the same lock to set it. A completed or canceled task skips the
        /// wait.
        /// </summary>
        private Boolean WaitForCompletion(Int32 timeout) {
            WaitHandle handle = null;
            object syncLock = base.I;
            Monitor.Enter(syncLock);
            try {
                if ((this.IsCompleted == false)) {
                    if ((this.ZL == false)) {
                        handle = ((IAsyncResult)this).AsyncWaitHandle;
                    }
                }
            }
            finally {
                Monitor.Exit(syncLock);
            }
            if ((handle != null)) {
                handle.WaitOne(timeout, false);
            }
            return this.EB;
        }
        
        protected virtual void XW(EventArgs e) {
            EventHandler handler = this.canceling;
            if ((handler != null)) {
                handler(this, e);
            }
        }
        
        protected virtual void ZB(EventArgs e) {
            EventHandler handler = this.stateChanged;
            if ((handler != null)) {
                handler(this, e);
            }
        }
        
        public void YV(ProgressChangedEventArgs e) {
            this.IW(e);
        }
        
        public void IW(Int32 percentage) {
            this.IW(percentage, this.y);
        }
        
        /// <summary>
        /// Caps the percentage at 100 (150 becomes 100; values below zero pass through unchanged).
        /// The same args object reaches the progress subscribers, and if any of them sets Cancel,
        /// the task is canceled afterwards.
        /// </summary>
        public void IW(Int32 percentage, Object userState) {
            percentage = Math.Min(percentage, 100);
            CancelableProgressChangedEventArgs args = new CancelableProgressChangedEventArgs(percentage, userState);
            this.IW(args);
            if (args.Cancel) {
                this.DL();
            }
        }
        
        /// <summary>
        /// Records the percentage before notifying, so Progress already holds the new value inside
        /// the handlers.
        /// </summary>
        protected virtual void GB(SAN e) {
            this.bd = e.WL;
            ZALRELIN.Device.IProgressChangedEventHandler handler = this.asyncProgressChanged;
            if ((handler != null)) {
                handler(this, e);
            }
        }
        
        /// <summary>
        /// Arguments that are not SAN are wrapped so GB can record them. AsyncProgressChanged then
        /// receives the wrapper while UB subscribers get the original e, so a Cancel set on the
        /// wrapper is not seen by the caller. From IW(Int32, Object), both sides share one object.
        /// </summary>
        protected virtual void IW(ProgressChangedEventArgs e) {
            SAN progress = (e as SAN);
            if ((progress == null)) {
                progress = new CancelableProgressChangedEventArgs(e.ProgressPercentage, e.UserState);
            }
            this.GB(progress);
            ProgressChangedEventHandler handler = this.progressChanged;
            if ((handler != null)) {
                handler(this, e);
            }
        }
        
        /// <summary>
        /// Handler exceptions are logged through JKN.Z and swallowed; a throw from an
        /// AsyncCompleted handler also skips CV for this completion.
        /// </summary>
        protected virtual void RB(XAN e) {
            try {
                ZALRELIN.Device.IAsyncTaskCompletedEventHandler handler = this.bh;
                if ((handler != null)) {
                    handler(this, e);
                }
                this.CV();
            }
            catch (Exception ex) {
                JKN.Z("Error in EventCompleted", ex);
            }
        }
        
        /// <summary>
        /// Runs AsyncCompleted and the per-handler registrations before the DV subscribers;
        /// exceptions from DV subscribers are not caught here.
        /// </summary>
        protected virtual void IL(SyncCompletedEventArgs e) {
            this.RB(e);
            ZALRELIN.Device.SyncCompletedHandler handler = this.syncCompleted;
            if ((handler != null)) {
                handler(this, e);
            }
        }
        
        protected virtual void MB(EventArgs e) {
            EventHandler handler = this.waiting;
            if ((handler != null)) {
                handler(this, e);
            }
        }
        
        /// <summary>
        /// A step equal by reference to the last one is not raised again, and currentStep only
        /// advances when a handler exists. A step with Cancel set cancels the task even without
        /// subscribers.
        /// </summary>
        protected virtual void QB(NAN step) {
            ZALRELIN.Device.IAsyncTaskStepEventHandler handler = this.stepChanged;
            if ((handler != null)) {
                if ((Object.ReferenceEquals(step, this.currentStep) == false)) {
                    handler(this, step);
                    this.currentStep = step;
                }
            }
            if (step.Cancel) {
                this.DL();
            }
        }
        
        protected virtual void XB(Delegate handler) {
        }
        
        /// <summary>
        /// Replays the current percentage to one new UB subscriber, only for an incomplete task in
        /// MJN.LL mode.
        /// </summary>
        private void NotifyProgress(ProgressChangedEventHandler handler) {
            if ((this.IsCompleted == false)) {
                if ((handler != null)) {
                    if ((this.CB == MJN.LL)) {
                        handler(this, new CancelableProgressChangedEventArgs(this.Progress, null));
                    }
                }
            }
        }
        
        /// <summary>
        /// Re-raises the current step to every stepChanged subscriber. currentStep is cleared first
        /// so that QB's reference check lets the step through, then restored. Only for incomplete
        /// tasks in MJN.LL mode.
        /// </summary>
        public void EV() {
            NAN step = this.currentStep;
            if ((this.IsCompleted == false)) {
                if ((step != null)) {
                    if ((this.CB == MJN.LL)) {
                        this.currentStep = null;
                        this.QB(step);
                        this.currentStep = step;
                    }
                }
            }
        }
        
        /// <summary>
        /// Replays the current step to one new handler only; StepChanged uses it on subscribe.
        /// </summary>
        public void YV(ZALRELIN.Device.IAsyncTaskStepEventHandler handler) {
            NAN step = this.currentStep;
            if ((this.IsCompleted == false)) {
                if (((handler != null) 
                            && ((step != null) 
                            && (this.CB == MJN.LL)))) {
                    handler(this, step);
                }
            }
        }
        
        /// <summary>
        /// Completes with the current outcome; only a status equal to default(JJN), if that differs
        /// from JJN.Z, is rewritten to JJN.DL.
        /// </summary>
        public void YB() {
            this.YB(this.Succeeded);
        }
        
        public void YB(Boolean succeeded) {
            this.KV(succeeded);
        }
        
        public void YB(Exception error) {
            this.YV(false, error);
        }
        
        /// <summary>
        /// Adopts status, error, code and text from e, unless w is already set, and completes
        /// through FV.
        /// </summary>
        public void YB(XAN e) {
            if ((this.w == false)) {
                this.Status = e.Status;
                this.bg = e.Error;
                this.be = e.ErrorCode;
                this.bf = e.ErrorText;
                this.FV();
            }
        }
        
        protected void KV(Boolean succeeded) {
            this.Succeeded = succeeded;
            this.FV();
        }
        
        /// <summary>
        /// Marks the task failed unless succeeded is true. Given an error, it overwrites the error
        /// text with the error's message, whereas the Error setter only fills an empty text.
        /// </summary>
        protected void YV(Boolean succeeded, Exception error) {
            this.Succeeded = succeeded;
            if ((error != null)) {
                this.WL = error.Message;
                this.bg = error;
            }
            this.FV();
        }
        
        /// <summary>
        /// w is set and IsCompleted is read in one locked step, so only a caller that found the
        /// task incomplete raises the completion events. The wait handle is set in every case,
        /// after the events, so waiters wake once handlers have run.
        /// </summary>
        protected virtual void PW(SyncCompletedEventArgs e) {
            Boolean wasCompleted;
            lock (base.I) {
                wasCompleted = this.IsCompleted;
                this.w = true;
            }
            if ((wasCompleted == false)) {
                this.IL(e);
            }
            this.SignalWaitHandle();
        }
        
        private void SignalWaitHandle() {
            object syncLock = base.I;
            Monitor.Enter(syncLock);
            try {
                if ((this.v != null)) {
                    this.v.Set();
                }
            }
            finally {
                Monitor.Exit(syncLock);
            }
        }
        
        protected void PW() {
            this.FV();
        }
        
        /// <summary>
        /// Builds the arguments from the status field as it stands and completes; the completion
        /// methods above end here.
        /// </summary>
        protected void FV() {
            SyncCompletedEventArgs args = this.YV(this.bc);
            this.PW(args);
        }
        
        public SyncCompletedEventArgs he() {
            return this.YV(this.Status);
        }
        
        /// <summary>
        /// Cancellation wins over timeout: canceled with timedOut true still gives JJN.WL.
        /// Otherwise timedOut gives JJN.LL, and neither gives Status.
        /// </summary>
        public SyncCompletedEventArgs YV(Boolean timedOut) {
            JJN status;
            status = ((this.canceled == true) 
                        ? JJN.WL
                        : ((timedOut == true) 
                            ? JJN.LL
                            : this.Status));
            return this.YV(status);
        }
        
        /// <summary>
        /// QL is virtual and may throw. The exception is logged and stored as both error text and
        /// Error, and the arguments are built with a null result, so completion still proceeds.
        /// </summary>
        public SyncCompletedEventArgs YV(JJN status) {
            Object value = null;
            try {
                value = this.QL;
            }
            catch (Exception ex) {
                JKN.Z("Error in Result", ex);
                this.bf = ex.Message;
                this.bg = ex;
            }
            return new SyncCompletedEventArgs(this, this.y, this.context, value, status, this.TW, this.WL, this.Error);
        }
        
        /// <summary>
        /// Registers a handler with its own state. If w is already set, the handler is also invoked
        /// asynchronously with that state, so a late registration still hears of completion.
        /// </summary>
        public void YV(ZALRELIN.Device.SyncCompletedHandler handler, Object state) {
            if ((handler != null)) {
                lock (base.I) {
                    if ((this.handlers.ContainsKey(handler) == false)) {
                        this.handlers.Add(handler, state);
                    }
                }
                if (this.w) {
                    handler.BeginInvoke(this, new SyncCompletedEventArgs(this, state, this.Context, this.QL, this.Status, this.be, this.bf, this.bg), null, null);
                }
                this.XB(handler);
            }
        }
        
        /// <summary>
        /// Removes the handler both from DV and from the per-handler registrations.
        /// </summary>
        public void YV(ZALRELIN.Device.SyncCompletedHandler handler) {
            if ((handler != null)) {
                lock (base.I) {
                    this.DV -= handler;
                    this.handlers.Remove(handler);
                }
            }
        }
        
        /// <summary>
        /// Copies the registrations under the lock and calls them outside it. Handlers may then
        /// register or remove others without disturbing the loop and without holding base.I; each
        /// handler receives its own state.
        /// </summary>
        public void CV() {
            Dictionary<ZALRELIN.Device.SyncCompletedHandler, Object> snapshot;
            lock (base.I) {
                snapshot = new Dictionary<ZALRELIN.Device.SyncCompletedHandler, Object>(this.handlers);
            }
            foreach (KeyValuePair<ZALRELIN.Device.SyncCompletedHandler, Object> entry in snapshot) {
                if ((entry.Key != null)) {
                    entry.Key(this, new SyncCompletedEventArgs(this, entry.Value, this.Context, this.QL, this.Status, this.be, this.bf, this.bg));
                }
            }
        }
        
        public JJN Status {
            get {
                return this.bc;
            }
            // Setting JJN.WL also marks the task canceled, keeping ZL in step with the status.
            private set {
                this.bc = value;
                if ((value == JJN.WL)) {
                    this.canceled = true;
                    return;
                }
            }
        }

        [ObsoleteAttribute()]
        public PRN ZW {
            get {
                return SyncCompletedEventArgs.ToOutcome(this.bc);
            }
            set {
                this.bc = SyncCompletedEventArgs.ToStatus(value);
            }
        }
        
        public Boolean Succeeded {
            get {
                return (this.bc == JJN.Z);
            }
            // true gives JJN.Z. false only replaces JJN.Z or default(JJN) with JJN.DL, so an
            // existing failure status such as JJN.WL set by DL is kept.
            protected set {
                if (value) {
                    this.bc = JJN.Z;
                    return;
                }
                if (((this.bc == JJN.Z) 
                            || (this.bc == default(JJN)))) {
                    this.bc = JJN.DL;
                }
            }
        }
        
        /// <summary>
        /// True only after PW has set w and the status is JJN.Z.
        /// </summary>
        public Boolean EB {
            get {
                return ((this.w == true) 
                            && (this.bc == JJN.Z));
            }
        }
        
        public Int32 Progress {
            get {
                return this.bd;
            }
        }
        
        public Boolean KB {
            get {
                return ((this.ZL == false) 
                            && (this.IsCompleted == false));
            }
        }
        
        public Boolean ZL {
            get {
                return this.canceled;
            }
            protected set {
                this.canceled = value;
            }
        }
        
        protected internal Object Context {
            get {
                return this.context;
            }
            set {
                this.context = value;
            }
        }
        
        public Object RawResult {
            get {
                return this.result;
            }
        }
        
        public virtual Object QL {
            get {
                return this.result;
            }
            set {
                this.result = value;
            }
        }
        
        /// <summary>
        /// Never returns null; an unset text reads as empty.
        /// </summary>
        public virtual String WL {
            get {
                if ((this.bf == null)) {
                    return String.Empty;
                }
                return this.bf;
            }
            set {
                this.bf = value;
            }
        }
        
        public Int32 TW {
            get {
                return this.be;
            }
            set {
                this.be = value;
            }
        }
        
        public Exception Error {
            get {
                return this.bg;
            }
            // Fills the error text from the exception only when none is set, so an explicit text
            // survives.
            protected set {
                this.bg = value;
                if ((value != null)) {
                    if (String.IsNullOrEmpty(this.bf)) {
                        this.bf = value.Message;
                    }
                }
            }
        }
        
        public String FB {
            get {
                return this.taskName;
            }
            protected set {
                this.taskName = value;
            }
        }
        
        public MJN CB {
            get {
                return this.mode;
            }
            protected set {
                this.mode = value;
            }
        }
        
        /// <summary>
        /// A new subscriber to an incomplete task in MJN.LL mode immediately receives the current
        /// percentage.
        /// </summary>
        public event ZALRELIN.Device.IProgressChangedEventHandler AsyncProgressChanged {
            add {
                this.asyncProgressChanged = ((ZALRELIN.Device.IProgressChangedEventHandler)(Delegate.Combine(this.asyncProgressChanged, value)));
                if ((this.IsCompleted == false)) {
                    if ((value != null)) {
                        if ((this.CB == MJN.LL)) {
                            value(this, new CancelableProgressChangedEventArgs(this.Progress, null));
                        }
                    }
                }
            }
            remove {
                this.asyncProgressChanged = ((ZALRELIN.Device.IProgressChangedEventHandler)(Delegate.Remove(this.asyncProgressChanged, value)));
            }
        }
        
        /// <summary>
        /// The combine and the w check happen under base.I, the lock PW uses to set w. A subscriber
        /// added after that point is therefore invoked asynchronously with he() instead of being
        /// missed.
        /// </summary>
        public event ZALRELIN.Device.IAsyncTaskCompletedEventHandler AsyncCompleted {
            add {
                lock (base.I) {
                    this.bh = ((ZALRELIN.Device.IAsyncTaskCompletedEventHandler)(Delegate.Combine(this.bh, value)));
                    if (this.w) {
                        if ((value != null)) {
                            value.BeginInvoke(this, this.he(), null, null);
                        }
                    }
                }
                this.XB(value);
            }
            remove {
                this.bh = ((ZALRELIN.Device.IAsyncTaskCompletedEventHandler)(Delegate.Remove(this.bh, value)));
            }
        }
        
        public event ProgressChangedEventHandler UB {
            add {
                this.progressChanged = ((ProgressChangedEventHandler)(Delegate.Combine(this.progressChanged, value)));
                this.NotifyProgress(value);
            }
            remove {
                this.progressChanged = ((ProgressChangedEventHandler)(Delegate.Remove(this.progressChanged, value)));
            }
        }
        
        public event ZALRELIN.Device.SyncCompletedHandler DV {
            add {
                lock (base.I) {
                    this.syncCompleted = ((ZALRELIN.Device.SyncCompletedHandler)(Delegate.Combine(this.syncCompleted, value)));
                    if ((this.w 
                                && (value != null))) {
                        value.BeginInvoke(this, this.he(), null, null);
                    }
                }
                this.XB(value);
            }
            remove {
                this.syncCompleted = ((ZALRELIN.Device.SyncCompletedHandler)(Delegate.Remove(this.syncCompleted, value)));
            }
        }
        
        /// <summary>
        /// Lock-free update: the new delegate is swapped in only if the field still holds the value
        /// read; otherwise the loop retries with the newer value, so concurrent adds or removes are
        /// not lost.
        /// </summary>
        public event EventHandler Canceling {
            add {
                EventHandler current = this.canceling;
                EventHandler previous;
                do {
                    previous = current;
                    EventHandler combined = ((EventHandler)(Delegate.Combine(previous, value)));
                    current = Interlocked.CompareExchange(ref this.canceling, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                EventHandler current = this.canceling;
                EventHandler previous;
                do {
                    previous = current;
                    EventHandler remaining = ((EventHandler)(Delegate.Remove(previous, value)));
                    current = Interlocked.CompareExchange(ref this.canceling, remaining, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// Same compare-and-swap pattern as Canceling.
        /// </summary>
        public event EventHandler StateChanged {
            add {
                EventHandler current = this.stateChanged;
                EventHandler previous;
                do {
                    previous = current;
                    EventHandler combined = ((EventHandler)(Delegate.Combine(previous, value)));
                    current = Interlocked.CompareExchange(ref this.stateChanged, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                EventHandler current = this.stateChanged;
                EventHandler previous;
                do {
                    previous = current;
                    EventHandler remaining = ((EventHandler)(Delegate.Remove(previous, value)));
                    current = Interlocked.CompareExchange(ref this.stateChanged, remaining, previous);
                }
                while ((current != previous));
            }
        }
        
        public event EventHandler Waiting {
            add {
                EventHandler current = this.waiting;
                EventHandler previous;
                do {
                    previous = current;
                    EventHandler combined = ((EventHandler)(Delegate.Combine(previous, value)));
                    current = Interlocked.CompareExchange(ref this.waiting, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                EventHandler current = this.waiting;
                EventHandler previous;
                do {
                    previous = current;
                    EventHandler remaining = ((EventHandler)(Delegate.Remove(previous, value)));
                    current = Interlocked.CompareExchange(ref this.waiting, remaining, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// A new subscriber receives the current step at once through YV(handler).
        /// </summary>
        public event ZALRELIN.Device.IAsyncTaskStepEventHandler StepChanged {
            add {
                this.stepChanged = ((ZALRELIN.Device.IAsyncTaskStepEventHandler)(Delegate.Combine(this.stepChanged, value)));
                this.YV(value);
            }
            remove {
                this.stepChanged = ((ZALRELIN.Device.IAsyncTaskStepEventHandler)(Delegate.Remove(this.stepChanged, value)));
            }
        }
    }
}
