/*
 * Maps the XML root element protocol onto an object for XmlSerializer: name and version come from
 * attributes, agent_updater from a child element, and any loose text into Text.
 */
using System;
using System.Xml.Serialization;

namespace VersionUC3
{
    [XmlRoot(ElementName = "protocol")]
    public class Protocol
    {

        [XmlElement(ElementName = "agent_updater")]
        public AgentUpdater AgentUpdater { get; set; }

        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "version")]
        public double Version { get; set; }

        [XmlText]
        public string Text { get; set; }
    }
}
