using System;
using System.IO;
using A;
using Xunit;

namespace Tests
{
    public class RecordHelperTests
    {
        [Fact]
        public void RecordCodeKeepsItsFileOrderThroughStreamsAndByteArrays()
        {
            MemoryStream stream = new MemoryStream();
            JKO.I(new BinaryWriter(stream), "mhzq");
            Assert.Equal(new byte[] { (byte)'m', (byte)'h', (byte)'z', (byte)'q' }, stream.ToArray());
            stream.Position = 0;
            Assert.Equal("mhzq", JKO.I(new BinaryReader(stream)));

            byte[] big = new byte[6];
            JKO.I(big, 2, "mhqz", OYO.Z);
            Assert.Equal((byte)'z', big[2]);
            Assert.Equal("mhqz", JKO.I(big, 2, OYO.Z));
        }

        [Fact]
        public void DatesCountFromTheirBases()
        {
            DateTime date = new DateTime(2010, 5, 4, 3, 2, 1);
            Assert.Equal(date, JKO.I(JKO.Z(date), DateTimeKind.Unspecified));
            Assert.Equal(0, JKO.Z(DateTime.MinValue));
            Assert.Equal(date, JKO.I(JKO.LL(date)));
            Assert.Equal(new DateTime(2001, 1, 1, 8, 0, 5), JKO.I(5L));
        }
    }
}
