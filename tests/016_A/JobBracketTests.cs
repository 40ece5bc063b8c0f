using System;
using System.Collections.Generic;
using A;
using Xunit;

namespace Tests
{
    public class JobBracketTests
    {
        // A library job whose work leaves it queued, as SLO queues a track's delete or copy, to be
        // ended by the library's outermost close.
        private class QueuedJob : EFV
        {
            private readonly List<EFV> queued;

            public QueuedJob(List<EFV> queued)
                : base(null, null, null)
            {
                this.queued = queued;
            }

            protected override void UW()
            {
                this.queued.Add(this);
            }
        }

        // The job's owner opens the library on EW and closes it on YW (as iPodTrack and JWO do);
        // the close that brings the depth back to 0 ends the queued jobs. The worker queue runs a
        // job through KW; a job cancelled before it runs (DeviceTask) is only ended.
        [Fact]
        public void AJobThatQueuesItselfIsEndedByItsOwnCloseAndACancelledJobClosesNothing()
        {
            int depth = 0, closes = 0;
            List<EFV> queued = new List<EFV>();
            EventHandler open = (sender, e) => depth++;
            EventHandler close = (sender, e) =>
            {
                closes++;
                if (--depth == 0)
                {
                    foreach (EFV job in queued.ToArray())
                    {
                        job.ZW = PRN.Success;
                        job.MW();
                    }
                    queued.Clear();
                }
            };

            QueuedJob delete = new QueuedJob(queued);
            delete.EW += open;
            delete.YW += close;
            delete.KW();
            Assert.True(delete.IsCompleted);
            Assert.Equal(0, depth);

            QueuedJob cancelled = new QueuedJob(queued);
            cancelled.EW += open;
            cancelled.YW += close;
            cancelled.ZW = PRN.Canceled;
            cancelled.MW();
            Assert.Equal(1, closes);
            Assert.Equal(0, depth);
        }
    }
}
