using System;

namespace A
{
    /// <summary>
    /// This is a simple stream filter which copies information in a byte pipeline to another.
    /// </summary>
    internal class PBO
    {
        /// <summary>
        /// 1048576 is 1 MiB (1024 * 1024).
        /// </summary>
        public const int tq = 1048576;
        private System.IO.Stream source;
        private System.IO.Stream target;
        private HFV task;
        private ZALRELIN.Device.SyncCompletedHandler completed;
        private int bufferSize;
        private bool notify = true;

        public PBO(System.IO.Stream source, System.IO.Stream target, HFV task, ZALRELIN.Device.SyncCompletedHandler completed, int bufferSize, bool notify)
        {
            if (source == null)
            {
                throw new ArgumentNullException(UBO.I(70206));
            }
            if (target == null)
            {
                throw new ArgumentNullException(UBO.I(70225));
            }
            if (task == null)
            {
                throw new ArgumentNullException(UBO.I(70246));
            }
            // A non-positive buffer size is rejected here because the buffer is allocated from it
            // in I().
            if (bufferSize <= 0)
            {
                throw new ArgumentNullException(UBO.I(70267));
            }
            this.source = source;
            this.target = target;
            this.task = task;
            this.completed = completed;
            this.bufferSize = bufferSize;
            this.notify = notify;
        }

       
        public PBO(System.IO.Stream source, System.IO.Stream target, HFV task, ZALRELIN.Device.SyncCompletedHandler completed, int bufferSize)
            : this(source, target, task, completed, bufferSize, true)
        {
        }

        /// <summary>
        /// Perform the files copying action.
        /// </summary>
        public void I()
        {
            this.task.ZW = PRN.Ok;
            this.task.WL = String.Empty;
            

            byte[] buffer = new byte[this.bufferSize];
            int read;
            int lastPercent = 0;
            long copied = 0;
            try
            {
                // Reading Length requires a seekable source, otherwise it throws and the copy is
                // reported as a failure.
                long length = this.source.Length;
                while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                {
                    copied += read;

                    lock (this.task.AW)
                    {
                        if (this.task.JW)
                        {
                            this.task.ZW = PRN.Cancel;

                            break;
                        }
                    }
                    target.Write(buffer, 0, read);
                    // Percent example: 3 MB copied of 12 MB gives 25. The cap keeps it at 100 if
                    // the source grows. A zero-length source never enters the loop.
                    int percent = Math.Min((int)((double)copied / ((double)length) * 100), 100);

                    if (percent > lastPercent)
                    {
                        this.task.IW(percent);
                        lastPercent = percent;
                    }
                }

                target.Flush();
            }
            catch (Exception e)
            {
                JKN.I(String.Format(UBO.I(70102), e.Message), MKN.Error);
                this.task.ZW = PRN.Failure;
                this.task.WL = UBO.I(70153);
            }
            // With notify true, progress is forced to 100 and the completion callback fires even
            // after a cancel or failure. Callers must read ZW for the outcome. With notify false,
            // the caller owns completion.
            if (notify)
            {

                this.task.IW(100);
                this.task.MW();

                if (this.completed != null)
                {
                    this.completed(this, new ZALRELIN.Device.SyncCompletedEventArgs(null, this.task.ZW, 0, this.task.WL));
                }
            }

        }

    }
}
