using System;
using System.Drawing;
using System.IO;
using System.Text;
using A;
using ZALRELIN.Device;
using Xunit;

namespace Tests
{
    public class StreamOpenModeTests
    {
        // A file in a device store, opened through the store as 028's media item OWI opens it.
        class StoreFile : CXP
        {
            readonly TMP store;
            readonly string path;
            public StoreFile(TMP store, string path) { this.store = store; this.path = path; }
            public string AL => Path.GetFileName(path);
            public string TL => path;
            public string HL => Path.GetDirectoryName(path);
            public string ZL => "text";
            public QNP JL => default(QNP);
            public BNP GL => default(BNP);
            public Stream YL(AKN access, FileOptions options) => store.QL(path, access, options);
            public XJN EL(GDN target, SyncCompletedHandler handler, object state) { throw new NotSupportedException(); }
            public XJN KL(KDN source, SyncCompletedHandler handler, object state) { throw new NotSupportedException(); }
            public XJN FL(GDN target, Size size, SyncCompletedHandler handler, object state) { throw new NotSupportedException(); }
            public XJN UL(KDN source, SyncCompletedHandler handler, object state) { throw new NotSupportedException(); }
        }

        [Fact]
        public void A_file_copied_into_a_store_item_opened_for_writing_is_created_with_its_bytes()
        {
            // 019's device file opens its item for writing (AKN.LL); the Windows Phone store opens
            // a write as a new file.
            string path = Path.Combine(Path.GetTempPath(), "027-" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                KDN source = XDN.BW(new MemoryStream(Encoding.ASCII.GetBytes("ring")), true);
                Assert.True(IDN.I(source, new FSP(new StoreFile(WDI.I().JW, path)), null, null).OB());
                Assert.Equal("ring", File.ReadAllText(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
