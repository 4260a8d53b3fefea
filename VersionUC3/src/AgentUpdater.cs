/*
 * XML-serialization shape of an agent_updater element, mapping its app_version and version_name
 * child elements to string properties.
 */
using System.Xml.Serialization;

namespace VersionUC3
{
    [XmlRoot(ElementName = "agent_updater")]
    public class AgentUpdater
    {
        [XmlElement(ElementName = "app_version")]
        public string AppVersion { get; set; }
        [XmlElement(ElementName = "version_name")]
        public string VersionName { get; set; }
    }
}
