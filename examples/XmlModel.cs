// A small Tools.Abstract.XmlModel written to XML and read back with XmlSerializer.
#:property Nullable=disable
#:property PublishAot=false
#:project ../ToolsAbstract/ToolsAbstract.csproj
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Tools.Abstract;

Buzzer Written = new Buzzer { Name = "Buzzer 1", Code = "A1" };
// Only Written has this handler, so every line printed here comes from the Refresh call at the
// end; the object made by Deserialize has no handler.
Written.PropertyChanged += (S, E) => Console.WriteLine("PropertyChanged: " + E.PropertyName);

XmlSerializer Serializer = new XmlSerializer(typeof(Buzzer));
StringWriter Xml = new StringWriter();
Serializer.Serialize(Xml, Written);
Console.WriteLine(Xml);

Buzzer Read = (Buzzer)Serializer.Deserialize(new StringReader(Xml.ToString()));
Console.WriteLine("Read back: " + Read.Name + ", " + Read.Code);
Written.Refresh();

public class Buzzer : XmlModel
{
    public string Name { get; set; }
    public string Code { get; set; }

    /// <summary>
    /// Builds a new list on each read, and NotifyAll goes through these names in this order.
    /// </summary>
    protected override List<string> PropertyNames => new List<string> { nameof(Name), nameof(Code) };

    public void Refresh() => NotifyAll();

    public override void WriteXml(XmlWriter Writer)
    {
        Writer.WriteElementString(nameof(Name), Name);
        Writer.WriteElementString(nameof(Code), Code);
    }

    public override void ReadXml(XmlReader Reader)
    {
        // Steps inside the element that wraps the fields, so the reads below start at the Name
        // element.
        Reader.ReadStartElement();
        Name = Reader.ReadElementContentAsString(nameof(Name), "");
        // Each read checks the element's local name and throws on a mismatch, so the read order
        // must match the write order in WriteXml.
        Code = Reader.ReadElementContentAsString(nameof(Code), "");
        Reader.ReadEndElement();
    }
}
