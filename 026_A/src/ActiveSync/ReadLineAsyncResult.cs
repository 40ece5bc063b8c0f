/*
 * Collects the text lines written by an asynchronous task into one buffer and raises the ReadLine
 * event for each line. When a child task that is itself a ReadLineAsyncResult completes, its
 * output is appended. Result and OutputText therefore hold the text of the whole task tree, in
 * completion order. Turning CollectOutput off stops the buffering but not the events.
 */
using System;
using System.Text;
using ZALRELIN.Device;

namespace ActiveSync {
    /// <summary>Async result that collects the lines written by its task and raises an event for each.</summary>
    public class ReadLineAsyncResult : AsyncTaskResult, IChildTaskContainer, InteropAsyncResult, IAsyncResult, IAsyncTaskEvents, IOutputTask, IDisposable {
        private AsyncTaskReadLineEventHandler readLine;
        protected bool hasReadLineHandlers;
        private StringBuilder output;
        private bool collectOutput = true;

        public ReadLineAsyncResult(SyncCompletedHandler onCompleted, object userState) : base(onCompleted, userState) {
            output = new StringBuilder();
        }

        protected override void OnChildCompleted(ChildTaskEventArgs e) {
            // The base handler runs first. The child's text is appended only when collection is on
            // here and the child is a ReadLineAsyncResult; a child with no text adds no blank
            // line.
            base.OnChildCompleted(e);
            if (collectOutput) {
                ReadLineAsyncResult child = e.Task as ReadLineAsyncResult;
                if (child != null) {
                    // Child output starts on a new line after the last line already collected.
                    if (output.Length > 0 && child.output.Length > 0) {
                        output.AppendLine();
                    }
                    output.Append(child.output.ToString());
                }
            }
        }

        public override object Result {
            get {
                return output.ToString();
            }
        }

        protected void WriteLine(string line) {
            // Null or empty lines are dropped entirely: nothing is stored and no event is raised.
            // Lines are separated, not terminated, by a newline, so writing "a" then "b" yields
            // "a", a newline, then "b".
            if (!string.IsNullOrEmpty(line)) {
                if (collectOutput) {
                    if (output.Length > 0) {
                        output.AppendLine();
                    }
                    output.Append(line);
                }
                AsyncTaskReadLineEventArgs e = new AsyncTaskReadLineEventArgs(this, null, false, AsyncState, line);
                OnReadLine(e);
            }
        }

        protected virtual void OnReadLine(AsyncTaskReadLineEventArgs e) {
            // Copying the delegate to a local keeps the null check and the call on the same
            // invocation list even if a handler is removed in between.
            AsyncTaskReadLineEventHandler handler = readLine;
            if (handler != null) {
                handler(this, e);
            }
        }

        public event AsyncTaskReadLineEventHandler ReadLine {
            add {
                readLine = (AsyncTaskReadLineEventHandler)Delegate.Combine(readLine, value);
                hasReadLineHandlers = readLine != null;
            }
            remove {
                readLine = (AsyncTaskReadLineEventHandler)Delegate.Remove(readLine, value);
            }
        }

        public bool CollectOutput {
            get {
                return collectOutput;
            }
            protected set {
                collectOutput = value;
            }
        }

        public string OutputText {
            get {
                return output.ToString();
            }
        }
    }
}
