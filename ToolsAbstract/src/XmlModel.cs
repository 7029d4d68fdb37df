/*
 * Base for models that serialize to XML through subclass-written ReadXml and WriteXml, and that
 * raise change notifications, singly or for every name the subclass lists.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Tools.Abstract
{
    public abstract class XmlModel : IXmlSerializable, INotifyPropertyChanged
    {
        public abstract void WriteXml(XmlWriter writer);
        public abstract void ReadXml(XmlReader reader);
        public XmlSchema GetSchema()
        {
            return null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string P)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(P));
        }

        protected abstract List<string> PropertyNames { get; }

        protected void NotifyAll()
        {
            // Raises one event per listed name, in list order; a duplicate name fires twice.
            PropertyNames.ForEach(P =>
                this.OnPropertyChanged(P));
        }
    }
}
