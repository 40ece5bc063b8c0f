using System.Collections.Generic;
using System.Diagnostics;
using A;
using Xunit;

namespace Tests
{
    public class ProcessTaskTests
    {
        [Fact]
        public void ProcessTaskCollectsTheOutputOfAProcessThatSucceeds()
        {
            List<string> lines = new List<string>();
            OJN task = new OJN(new ProcessStartInfo("/bin/sh", "-c \"echo hello; echo world\""), null, null);
            task.FQ += (s, e) => { lock (lines) lines.Add(e.Result); };
            Assert.True(task.OB());
            Assert.Equal(0, task.g_);
            Assert.Equal("hello\nworld\n", ((string)task.QL).Replace("\r", ""));
            Assert.Equal(new[] { "hello", "world" }, lines.ToArray());
        }

        [Fact]
        public void ProcessTaskFailsWithTheExitCodeOfTheProcess()
        {
            OJN task = new OJN(new ProcessStartInfo("/bin/sh", "-c \"exit 3\""), null, null);
            Assert.False(task.OB());
            Assert.Equal(3, task.g_);
            Assert.Equal(3, task.TW);
            Assert.Equal(JJN.DL, task.Status);
        }
    }
}
