using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using A;
using Xunit;

namespace Tests
{
    public enum PmxShade
    {
        [XmlEnum("light")] Light,
        [XmlEnum("dark")] Dark,
    }

    public class PmxSample
    {
        public string Name;
        public int Count;
        [XmlAttribute("id")]
        public string Id;
        public PmxShade Shade { get; set; }
        public bool Enabled { get; set; }
    }

    public class PmxCounts
    {
        [XmlElement("Count")]
        public int[] Counts;
    }

    public class PmxNames
    {
        public string[] Names;
        public int[] Sizes;
    }

    public class PmxBlob
    {
        public byte[] Data;
    }

    public enum PmxSize { Small, Large }

    public class PmxEnums
    {
        public enum Tone { [XmlEnum("soft")] Soft, [XmlEnum("loud")] Loud }
        public enum Level { Low, High }

        public PmxSize Size;
        public Tone Volume;
        public Level Grade;
    }

    public class PmxLists
    {
        [XmlArrayItem("item")]
        public List<string> Names;
    }

    public class PmxXmlSerializerTests
    {
        [Fact]
        public void ObjectIsWrittenToXmlAndReadBack()
        {
            PmxSample sample = new PmxSample { Name = "phone", Count = 42, Id = "x7", Shade = PmxShade.Dark, Enabled = true };
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Sample");
            doc.AppendChild(root);
            PMX pmx = new PMX();
            pmx.Serialize(root, sample);

            Assert.Equal("x7", root.GetAttribute("id"));
            Assert.Equal("dark", root["Shade"].InnerText);

            PmxSample back = (PmxSample)pmx.Deserialize(root, typeof(PmxSample));
            Assert.Equal("phone", back.Name);
            Assert.Equal(42, back.Count);
            Assert.Equal("x7", back.Id);
            Assert.Equal(PmxShade.Dark, back.Shade);
            Assert.True(back.Enabled);
        }

        [Fact]
        public void IntArrayIsWrittenToXmlAndReadBack()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Counts");
            doc.AppendChild(root);
            PMX pmx = new PMX();
            pmx.Serialize(root, new PmxCounts { Counts = new[] { 3, 5 } });

            PmxCounts back = (PmxCounts)pmx.Deserialize(root, typeof(PmxCounts));
            Assert.Equal(new[] { 3, 5 }, back.Counts);
        }

        [Fact]
        public void ArraysWithoutElementNameAreWrittenToXmlAndReadBack()
        {
            XmlElement root = new XmlDocument().CreateElement("Names");
            PMX pmx = new PMX();
            pmx.Serialize(root, new PmxNames { Names = new[] { "ann", "bob" }, Sizes = new[] { 3, 5 } });
            Assert.Equal("ann", root["Names"]["String"].InnerText);
            PmxNames back = (PmxNames)pmx.Deserialize(root, typeof(PmxNames));
            Assert.Equal(new[] { "ann", "bob" }, back.Names);
            Assert.Equal(new[] { 3, 5 }, back.Sizes);
        }

        [Fact]
        public void ByteArrayIsWrittenAsBase64AndReadBack()
        {
            XmlElement root = new XmlDocument().CreateElement("Blob");
            PMX pmx = new PMX();
            pmx.Serialize(root, new PmxBlob { Data = new byte[] { 1, 2, 250 } });
            Assert.Equal("AQL6", root["Data"].InnerText);
            Assert.Equal(new byte[] { 1, 2, 250 }, ((PmxBlob)pmx.Deserialize(root, typeof(PmxBlob))).Data);
        }

        [Fact]
        public void EnumsWithoutXmlEnumOrDeclaredInAClassAreReadBack()
        {
            XmlElement root = new XmlDocument().CreateElement("Enums");
            PMX pmx = new PMX();
            pmx.Serialize(root, new PmxEnums { Size = PmxSize.Large, Volume = PmxEnums.Tone.Loud, Grade = PmxEnums.Level.High });
            Assert.Equal("High", root["Grade"].InnerXml);
            PmxEnums back = (PmxEnums)pmx.Deserialize(root, typeof(PmxEnums));
            Assert.Equal(PmxSize.Large, back.Size);
            Assert.Equal(PmxEnums.Tone.Loud, back.Volume);
            Assert.Equal(PmxEnums.Level.High, back.Grade);
            XmlElement changed = new XmlDocument().CreateElement("Enums");
            pmx.Serialize(changed, typeof(PmxEnums), new PmxEnums { Grade = PmxEnums.Level.High }, new PmxEnums());
            Assert.Equal("High", changed["Grade"].InnerXml);
        }

        [Fact]
        public void ListsWithItemNamesAreReadBack()
        {
            XmlElement root = new XmlDocument().CreateElement("Lists");
            PMX pmx = new PMX();
            pmx.Serialize(root, new PmxLists { Names = new List<string> { "ann", "bob" } });
            PmxLists back = (PmxLists)pmx.Deserialize(root, typeof(PmxLists));
            Assert.Equal(new[] { "ann", "bob" }, back.Names);
        }
    }
}
