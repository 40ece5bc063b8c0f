using System;
using System.IO;
using A;
using Xunit;

namespace Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsFileReadThroughTheConfigurationBase()
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, new[] {
                "[Diagnostics]", "TraceView=2", "LogLevel=17", "Broken=x", "Ratio=1.5",
                "", "[Device]", "ProductId=818", "AppExeName=",
            });
            try
            {
                using (var settings = new KHW(file))
                {
                    Assert.True(settings.DL("Diagnostics", "TraceView", false));
                    Assert.Equal(17, settings.LL("Diagnostics", "LogLevel", 0));
                    Assert.Equal(0, settings.LL("Diagnostics", "Broken", 5));
                    Assert.Equal(1.5f, settings.QL("Diagnostics", "Ratio", 0f));
                    Assert.Equal(818, settings.LL("Device", "ProductId", 1));
                    Assert.Equal("default", settings.Z("Device", "AppExeName", "default"));
                    Assert.Equal("default", settings.Z("Missing", "Key", "default"));
                    Assert.Equal(new[] { "ProductId", "AppExeName" }, settings.GetSectionKeys("Device"));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ASettingsFileNamedWithoutAFolderIsRead()
        {
            string file = Guid.NewGuid().ToString("N") + ".ini";
            File.WriteAllLines(file, new[] { "[Device]", "ProductId=818" });
            try
            {
                using (var settings = new KHW(file))
                    Assert.Equal(818, settings.LL("Device", "ProductId", 1));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
