using A;
using Xunit;

namespace Tests
{
    public class ProgressTests
    {
        internal class Job : HFV
        {
            public int Percent, Completed;
            public bool Stop;
            public void MW() { Completed++; }
            public bool JW { get { return Stop; } }
            public object AW { get { return this; } }
            public string WL { get; set; }
            public int TW { get; set; }
            public PRN ZW { get; set; }
            public void IW(int percent) { Percent = percent; }
            public int RW { get { return Percent; } }
        }

        [Fact]
        public void AStepReportsItsPercentAndAJobAskedToStopIsEndedOnceForAllItsSubJobs()
        {
            Job job = new Job();
            Assert.True(KDO.I(job, 30, 31));
            Assert.Equal(30, job.Percent);
            Assert.Equal(0, job.Completed);

            CFV shared = new CFV(job, 3);
            shared.MW();
            Assert.Equal(0, job.Completed);
            job.Stop = true;
            Assert.False(MediaFileHelper.CheckRandomly(shared, 60, 61));
            Assert.False(KDO.I(shared, 70, 71));
            shared.MW();
            Assert.Equal(1, job.Completed);
        }
    }
}
