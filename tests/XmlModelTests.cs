/*
 * Tests the XmlModel base class through a nested Buzzer subclass. One test sends it through
 * XmlSerializer and back using its WriteXml and ReadXml overrides. The other checks which
 * PropertyChanged names NotifyAll raises from PropertyNames.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Tools.Abstract;
using Xunit;

namespace Tests
{
    public class XmlModelTests
    {
        public class Buzzer : XmlModel
        {
            public string Name { get; set; }
            public int Count { get; set; }
            /// <summary>
            /// A public field, so a test can replace the list; PropertyNames returns it as it is,
            /// and NotifyAll raises whatever names it holds.
            /// </summary>
            public List<string> Names = new List<string> { nameof(Name), nameof(Count) };

            protected override List<string> PropertyNames => Names;

            public void Refresh() => NotifyAll();

            public override void WriteXml(XmlWriter Writer)
            {
                Writer.WriteElementString(nameof(Name), Name);
                // ReadElementContentAsInt parses the text that ToString wrote, so a Count of 3
                // goes out as the text 3 and comes back as 3.
                Writer.WriteElementString(nameof(Count), Count.ToString());
            }

            public override void ReadXml(XmlReader Reader)
            {
                Reader.ReadStartElement();
                Name = Reader.ReadElementContentAsString(nameof(Name), "");
                Count = Reader.ReadElementContentAsInt(nameof(Count), "");
                Reader.ReadEndElement();
            }
        }

        [Fact]
        public void XmlSerializerRoundTripsThroughWriteXmlAndReadXml()
        {
            XmlSerializer Serializer = new XmlSerializer(typeof(Buzzer));
            StringWriter Xml = new StringWriter();
            Serializer.Serialize(Xml, new Buzzer { Name = "Buzzer 1", Count = 3 });

            Buzzer Read = (Buzzer)Serializer.Deserialize(new StringReader(Xml.ToString()));

            // Checks that the output holds the element WriteXml wrote, not only that the values
            // read back match.
            Assert.Contains("<Name>Buzzer 1</Name>", Xml.ToString());
            Assert.Equal("Buzzer 1", Read.Name);
            Assert.Equal(3, Read.Count);
        }

        [Fact]
        public void NotifyAllRaisesEachListedNameInOrderRepeatsIncluded()
        {
            // Count is listed twice, and both must be raised in list order, so NotifyAll neither
            // sorts the names nor drops repeats.
            Buzzer Model = new Buzzer { Names = new List<string> { "Count", "Name", "Count" } };
            List<string> Raised = new List<string>();
            Model.PropertyChanged += (S, E) => Raised.Add(E.PropertyName);

            Model.Refresh();

            Assert.Equal(new[] { "Count", "Name", "Count" }, Raised);
        }
    }
}
