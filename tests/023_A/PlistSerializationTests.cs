using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using A;
using Xunit;
using ZALRELIN.Serialization;

namespace Tests
{
    public class PlistSerializationTests
    {
        private static NSPropertyList RoundTrip(NSPropertyList plist, out byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                plist.Save(stream, NSPropertyListFormat.Binary);
                bytes = stream.ToArray();
            }
            return NSPropertyList.FromData(bytes, 0, bytes.Length, NSPropertyListFormat.Auto);
        }

        [Fact]
        public void BinaryPlistIsWrittenAndReadBack()
        {
            DateTime when = new DateTime(2020, 5, 17, 8, 30, 15, DateTimeKind.Utc);
            NSDictionary dict = new NSDictionary();
            dict.Add("Name", "iPhone");
            dict.Add("Label", "caf\u00e9");
            dict.Add("Small", 7);
            dict.Add("Port", 40000);        // 2-byte integer, above short.MaxValue
            dict.Add("Big", 3000000000L);   // 4-byte integer, above int.MaxValue
            dict.Add("Negative", -5L);
            dict.Add("Huge", new NSInt128(1, 5));     // beyond 64 bits: the 16-byte form
            dict.Add("Ratio", 2.5);
            dict.Add("Enabled", true);
            dict.Add("When", when);
            dict.Add("Data", new byte[] { 1, 2, 3, 255 });
            dict.Add("Uid", new NSReference(3));
            NSArray list = new NSArray(new object[] { "iPhone", "second", 7, false });
            dict.Add("List", list);
            NSDictionary inner = new NSDictionary();
            inner.Add("Key", "Value");
            dict.Add("Inner", inner);

            byte[] bytes;
            NSPropertyList back = RoundTrip(new NSPropertyList(dict), out bytes);

            Assert.Equal("bplist00", Encoding.ASCII.GetString(bytes, 0, 8));
            Assert.Equal(NSDataType.Dictionary, back.ContectType);
            NSDictionary d = back.ContentDict;
            Assert.Equal(dict.Count, d.Count);
            Assert.Equal("iPhone", d["Name"]);
            Assert.Equal("caf\u00e9", d["Label"]);
            Assert.Equal(7L, Convert.ToInt64(d["Small"]));
            Assert.Equal(40000L, Convert.ToInt64(d["Port"]));
            Assert.Equal(3000000000L, Convert.ToInt64(d["Big"]));
            Assert.Equal(-5L, Convert.ToInt64(d["Negative"]));
            Assert.Equal(new NSInt128(1, 5), d["Huge"]);
            Assert.Equal(2.5, d["Ratio"]);
            Assert.Equal(true, d["Enabled"]);
            Assert.Equal(when, ((DateTime)d["When"]).ToUniversalTime());
            Assert.Equal(new byte[] { 1, 2, 3, 255 }, (byte[])d["Data"]);
            Assert.Equal(new NSReference(3), d["Uid"]);
            NSArray l = (NSArray)d["List"];
            Assert.Equal(new object[] { "iPhone", "second", 7L, false },
                new object[] { l[0], l[1], Convert.ToInt64(l[2]), l[3] });
            Assert.Equal("Value", ((NSDictionary)d["Inner"])["Key"]);
        }

        [Fact]
        public void LongArrayNeedsTwoByteReferences()
        {
            NSArray array = new NSArray();
            for (int i = 0; i < 300; i++)
            {
                array.Add("item" + i);
            }
            byte[] bytes;
            NSArray back = RoundTrip(new NSPropertyList(array), out bytes).ContentArray;
            Assert.Equal(300, back.Count);
            Assert.Equal("item299", back[299]);
        }

        [Fact]
        public void BinaryPlistFromAnotherWriterIsRead()
        {
            // Written by Python's plistlib (FMT_BINARY) from {Name: "iPhone", Port: 40000,
            // Big: 3000000000, Neg: -5, Ratio: 2.5, On: True, Data: 01 02, List: ["a", 1],
            // When: 2020-05-17 08:30:15 UTC, Uni: "caf\u00e9"}.
            byte[] data = Convert.FromBase64String(
                "YnBsaXN0MDDaAQIDBAUGBwgJCgsMDRAREhMUFRZTQmlnVERhdGFUTGlzdFROYW1lU05lZ1JPblRQb3J0VVJhdGlvU1VuaVRXaGVuErLQXgBCAQKiDg9RYRABVmlQaG9uZRP/////////+wkRnEAjQAQAAAAAAABkAGMAYQBmAOkzQcI4lsuAAAAIHSEmKzA0NzxCRktQU1ZYWmFqa253gAAAAAAAAAEBAAAAAAAAABcAAAAAAAAAAAAAAAAAAACJ");
            NSDictionary d = NSPropertyList.FromData(data, 0, data.Length, NSPropertyListFormat.Unknown).ContentDict;
            Assert.Equal("iPhone", d["Name"]);
            Assert.Equal(40000L, Convert.ToInt64(d["Port"]));
            Assert.Equal(3000000000L, Convert.ToInt64(d["Big"]));
            Assert.Equal(-5L, Convert.ToInt64(d["Neg"]));
            Assert.Equal(2.5, d["Ratio"]);
            Assert.Equal(true, d["On"]);
            Assert.Equal(new byte[] { 1, 2 }, (byte[])d["Data"]);
            Assert.Equal("a", ((NSArray)d["List"])[0]);
            Assert.Equal(new DateTime(2020, 5, 17, 8, 30, 15, DateTimeKind.Utc), ((DateTime)d["When"]).ToUniversalTime());
            Assert.Equal("caf\u00e9", d["Uni"]);
        }

        private sealed class ForwardOnlyStream : MemoryStream
        {
            public ForwardOnlyStream() { }
            public ForwardOnlyStream(byte[] data) : base(data) { }
            public override bool CanSeek { get { return false; } }
        }

        [Fact]
        public void PlistGoesThroughStreamsThatCannotSeek()
        {
            NSDictionary dict = new NSDictionary();
            dict.Add("Domain", "com.apple.mobile.backup");
            ForwardOnlyStream output = new ForwardOnlyStream();
            new NSPropertyList(dict).Save(output, NSPropertyListFormat.Binary);
            NSPropertyList back = NSPropertyList.FromStream(new ForwardOnlyStream(output.ToArray()));
            Assert.Equal("com.apple.mobile.backup", back.ContentDict["Domain"]);
        }

        [Fact]
        public void UnknownHeaderIsRejected()
        {
            byte[] data = Encoding.ASCII.GetBytes("notaplist-at-all-0123456789012345");
            Assert.Throws<InvalidDataException>(() => NSPropertyList.FromData(data, 0, data.Length, NSPropertyListFormat.Auto));
        }
    }
}
