using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using A;
using Xunit;

namespace Tests
{
    public class DownloadTaskTests : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string root;
        readonly string dir = Path.Combine(Path.GetTempPath(), "dl-" + Guid.NewGuid().ToString("N"));
        static readonly byte[] Body = Encoding.ASCII.GetBytes("downloaded over loopback\n");
        string disposition;

        public DownloadTaskTests()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            root = "http://localhost:" + port + "/";
            listener.Prefixes.Add(root);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            Directory.CreateDirectory(dir);
        }

        void Serve()
        {
            try
            {
                while (listener.IsListening)
                {
                    HttpListenerContext c = listener.GetContext();
                    if (c.Request.Url.AbsolutePath == "/moved")
                    {
                        c.Response.Redirect(root + "files/other.bin");
                        c.Response.Close();
                        continue;
                    }
                    c.Response.ContentType = "application/octet-stream";
                    if (disposition != null)
                        c.Response.AddHeader("Content-Disposition", disposition);
                    c.Response.ContentLength64 = Body.Length;
                    c.Response.OutputStream.Write(Body, 0, Body.Length);
                    c.Response.Close();
                }
            }
            catch (Exception) { }
        }

        public void Dispose()
        {
            listener.Close();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void DownloaderFetchesAFileThroughTheTaskService()
        {
            string url = root + "files/data.bin";
            FJN task = Downloader.Download(dir, url, BJN.Z, null);
            Assert.True(task.VB(20000));
            Assert.Equal(Body, File.ReadAllBytes(Downloader.FileName(url, dir)));
        }

        [Fact]
        public void DownloadTakesTheFileNameTheServerGives()
        {
            disposition = "attachment; filename=\"report.txt\"";
            DownloadTask task = new DownloadTask(dir, string.Empty, root + "get", null, BJN.Z, null);
            Assert.True(task.OB());
            Assert.Equal(Body, File.ReadAllBytes(Path.Combine(dir, "report.txt")));
        }

        [Fact]
        public void RedirectedDownloadKeepsTheGivenFileName()
        {
            DownloadTask task = new DownloadTask(dir, "mine.bin", root + "moved", null, BJN.Z, null);
            Assert.True(task.OB());
            Assert.Equal(Body, File.ReadAllBytes(Path.Combine(dir, "mine.bin")));
        }

        [Fact]
        public void DownloadBesideAnExistingFileTakesANumberedName()
        {
            File.WriteAllText(Path.Combine(dir, "report.txt"), "old");
            DownloadTask task = new DownloadTask(dir, "report.txt", root + "report.txt", null, BJN.LL, null);
            Assert.True(task.OB());
            Assert.Equal(Path.Combine(dir, "report(1).txt"), task.LocalFilePathName);
            Assert.Equal(Body, File.ReadAllBytes(task.LocalFilePathName));
            Assert.Equal("old", File.ReadAllText(Path.Combine(dir, "report.txt")));
        }

        [Fact]
        public void DownloadToAFolderGivenRelativelyIsSaved()
        {
            Uri here = new Uri(Environment.CurrentDirectory + Path.DirectorySeparatorChar);
            string relative = Uri.UnescapeDataString(here.MakeRelativeUri(new Uri(dir + Path.DirectorySeparatorChar)).OriginalString);
            DownloadTask task = new DownloadTask(relative, "data.bin", root + "files/data.bin", null, BJN.Z, null);
            Assert.True(task.OB());
            Assert.Equal(Body, File.ReadAllBytes(Path.Combine(dir, "data.bin")));
        }
    }
}
