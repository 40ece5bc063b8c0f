using System;
using System.Threading;

namespace ActiveSync {
    /// <summary>Invokes a callback once when the timer was not touched for a whole interval.</summary>
    public class InactivityTimer {
        private Timer timer;
        private WaitCallback callback;
        private object state;
        private volatile bool touched;

        public InactivityTimer(int interval, WaitCallback callback, object state) {
            if (interval <= 0) {
                throw new ArgumentException();
            }
            if (callback == null) {
                throw new ArgumentNullException();
            }
            this.callback = callback;
            this.state = state;
            // The period equals the due time, so the check repeats every interval until the
            // callback fires or Stop is called.
            timer = new Timer(new TimerCallback(OnTimer), null, interval, interval);
        }

        private void DisposeTimer() {
            Timer current = timer;
            if (current != null) {
                timer = null;
                current.Dispose();
            }
        }

        /// <summary>Stops the timer without invoking the callback.</summary>
        public void Stop() {
            touched = true;
            DisposeTimer();
        }

        /// <summary>Marks activity so that the current interval does not fire.</summary>
        public void Touch() {
            touched = true;
        }

        private void OnTimer(object unused) {
            // The callback fires only after a whole interval with no Touch. A Touch just before a
            // tick only postpones firing by one more interval.
            if (!touched) {
                // Stop runs before Fire so the timer is already disposed and cannot fire again
                // while the callback runs.
                Stop();
                Fire();
            }
            // Clears the mark so the next interval must see fresh activity.
            touched = false;
        }

        private void Fire() {
            callback(state);
        }
    }
}
