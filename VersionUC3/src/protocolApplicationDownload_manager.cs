/*
 * Maps the download manager settings element onto three typed properties that XmlSerializer fills
 * and writes, with no checks of its own.
 */
namespace VersionUC3
{
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class protocolApplicationDownload_manager {
        
        /// <summary>
        /// sbyte allows -128 to 127, so negative limits in the XML parse; values outside that range
        /// fail deserialization.
        /// </summary>
        private sbyte download_speed_limitField;
        
        private sbyte upload_speed_limitField;
        
        /// <summary>
        /// ushort restricts the port to 0 through 65535; an absent element leaves 0.
        /// </summary>
        private ushort incoming_connections_portField;
        
        public sbyte download_speed_limit {
            get {
                return this.download_speed_limitField;
            }
            set {
                this.download_speed_limitField = value;
            }
        }
        
        public sbyte upload_speed_limit {
            get {
                return this.upload_speed_limitField;
            }
            set {
                this.upload_speed_limitField = value;
            }
        }
        
        public ushort incoming_connections_port {
            get {
                return this.incoming_connections_portField;
            }
            set {
                this.incoming_connections_portField = value;
            }
        }
    }
}
