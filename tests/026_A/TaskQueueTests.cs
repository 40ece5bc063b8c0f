using System.Collections.Generic;
using System.Threading;
using A;
using ZALRELIN.Device;
using Xunit;

namespace Tests
{
    public class TaskQueueTests
    {
        [Fact]
        public void QueueRunsItsTasksInOrderToCompletion()
        {
            List<string> ran = new List<string>();
            List<JJN> completed = new List<JJN>();
            PAN queue = new PAN();
            YMN first = new YMN("first", (task, state) => { lock (ran) ran.Add((string)state); return true; }, "a",
                (s, e) => { lock (completed) completed.Add(e.Status); }, null);
            YMN second = new YMN("second", (task, state) => { lock (ran) ran.Add((string)state); return true; }, "b");
            Assert.True(queue.QL(first));
            Assert.True(queue.QL(second));
            Assert.True(second.VB(10000));
            Assert.True(first.EB);
            Assert.Equal(new[] { "a", "b" }, ran.ToArray());
            Assert.Equal(JJN.Z, first.HB(0).Status);
            Assert.Equal(100, second.Progress);
            for (int i = 0; i < 100 && completed.Count == 0; i++) Thread.Sleep(20);
            Assert.Equal(new[] { JJN.Z }, completed.ToArray());
        }

        [Fact]
        public void CancellingTheRunningTaskEndsItAsCancelled()
        {
            ManualResetEvent started = new ManualResetEvent(false), done = new ManualResetEvent(false);
            XAN result = null;
            PAN queue = new PAN();
            YMN task = new YMN("loop", (t, s) => { started.Set(); while (!t.ZL) Thread.Sleep(10); return false; }, null,
                (s, e) => { result = e; done.Set(); }, null);
            queue.QL(task);
            Assert.True(started.WaitOne(10000));
            queue.SL();
            Assert.True(done.WaitOne(10000));
            Assert.False(task.EB);
            Assert.Equal(JJN.WL, result.Status);
            Assert.True(result.Cancelled);
        }

        [Fact]
        public void PoolRunsNoMoreTasksAtOnceThanItsSize()
        {
            EMN pool = new EMN(2);
            ManualResetEvent gate = new ManualResetEvent(false);
            int running = 0, most = 0;
            List<YMN> tasks = new List<YMN>();
            for (int i = 0; i < 4; i++)
            {
                YMN task = new YMN("t" + i, (t, s) =>
                {
                    int now = Interlocked.Increment(ref running);
                    lock (tasks) if (now > most) most = now;
                    gate.WaitOne(10000);
                    Interlocked.Decrement(ref running);
                    return true;
                }, null);
                tasks.Add(task);
                pool.QL(task);
            }
            for (int i = 0; i < 500 && Volatile.Read(ref running) < 2; i++) Thread.Sleep(10);
            Thread.Sleep(100);
            Assert.Equal(2, pool.d_);
            gate.Set();
            foreach (YMN task in tasks)
                Assert.True(task.VB(10000));
            Assert.Equal(2, most);
        }

        [Fact]
        public void TaskRunSynchronouslyByThePoolLeavesNoRunningEntry()
        {
            EMN pool = new EMN(1);
            YMN task = new YMN("once", (t, s) => true, null);
            Assert.True(pool.LL(task));
            Assert.True(pool.BL(true));
            Assert.True(task.EB);
            Assert.Equal(0, pool.d_);
            Assert.Null(pool.SL<YMN>(t => t == task));
        }

        [Fact]
        public void GroupRunsItsTasksAndFailsWithTheFirstFailure()
        {
            QAN group = new QAN(null, null);
            YMN ok = new YMN("ok", (t, s) => true, null);
            YMN bad = new YMN("bad", (t, s) => { ((YMN)t).TW = 7; return false; }, null);
            group.YV(ok);
            group.YV(bad);
            Assert.False(group.OB());
            Assert.True(ok.EB);
            Assert.Equal(JJN.DL, group.Status);
            Assert.Equal(7, group.TW);
        }

        [Fact]
        public void FirstOfSeveralTasksGivesItsResultWhenItIsTheWantedOne()
        {
            ManualResetEvent gate = new ManualResetEvent(false);
            YMN fast = new YMN("fast", (t, s) => { ((YMN)t).QL = "fast"; return true; }, null);
            YMN slow = new YMN("slow", (t, s) => gate.WaitOne(10000), null);
            VAN first = new VAN(new XJN[] { fast, slow }, VAN.BAN.Z, fast, null, null);
            slow.PL();
            fast.PL();
            Assert.True(first.OB());
            Assert.Equal("fast", first.QL);
            gate.Set();
        }

        [Fact]
        public void ChildRunInAStepGivesItsShareOfProgressToTheParent()
        {
            List<string> steps = new List<string>();
            YMN child = new YMN("child", (t, s) => true, null);
            YMN parent = new YMN("parent", (t, s) => t.NB(child, "copy", IAN.I, 0.5) && t.Progress == 50, null);
            parent.StepChanged += (s, e) => steps.Add(e.Name);
            Assert.True(parent.OB());
            Assert.True(child.EB);
            Assert.Equal(new[] { "copy", "copy" }, steps.ToArray());
        }

        [Fact]
        public void KnownOutcomeTaskCompletesAtOnceAndCallsItsHandler()
        {
            ManualResetEvent done = new ManualResetEvent(false);
            JJN status = JJN.I;
            VJN task = new VJN(false, (s, e) => { status = e.Status; done.Set(); }, null);
            Assert.True(done.WaitOne(10000));
            Assert.Equal(JJN.DL, status);
            Assert.True(new VJN(true, null, null).VB(10000));
        }

        [Fact]
        public void ChildRunInAnUnnamedStepIsReportedByItsName()
        {
            List<string> steps = new List<string>();
            YMN child = new YMN("copy", (t, s) => true, null);
            YMN parent = new YMN("parent", (t, s) => t.NB(child), null);
            parent.StepChanged += (s, e) => steps.Add(e.Name);
            Assert.True(parent.OB());
            Assert.Contains("copy", steps);
        }

        [Fact]
        public void CanceledCompletionIsCopiedWithAnotherUserState()
        {
            SyncCompletedEventArgs e = new SyncCompletedEventArgs(null, null, PRN.Canceled, 0, "stopped", null, 100, "partial");
            SyncCompletedEventArgs copy = e.WithUserState("other");
            Assert.Equal("other", copy.UserState);
            Assert.Equal(PRN.Canceled, copy.Result);
            Assert.Equal("partial", copy.ResultInternal);
        }

        [Fact]
        public void FailedCompletionIsWrappedAsAnItemCompletion()
        {
            SyncCompletedEventArgs e = new SyncCompletedEventArgs(null, null, PRN.Failed, 5, "lost", new System.IO.IOException("lost"), 100, "partial");
            SyncItemCompletedEventArgs item = new SyncItemCompletedEventArgs(e, SRN.Update);
            Assert.Equal(SRN.Update, item.Action);
            Assert.Equal(PRN.Failed, item.Result);
            Assert.Equal(5, item.ErrorCode);
            Assert.Equal("partial", item.ResultInternal);
        }
    }
}
