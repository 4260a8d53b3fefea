/*
 * Maps one game entry of the protocol XML onto properties for XmlSerializer: identity and index,
 * install flags, language settings, client type, version name, update URLs, part versions and
 * parameters. Three members, corrupt_parts, dlc and accepted_for_preinstall_patches, are typed as
 * object, so their content is carried through without a concrete shape. Nested objects and arrays
 * stay null until their elements appear, and properties perform no validation or cross-checks, for
 * example installed and all_parts_installed may disagree.
 */
namespace VersionUC3
{
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class protocolGame {
        
        /// <summary>
        /// Kept as text; nothing here enforces uniqueness among game entries.
        /// </summary>
        private string idField;
        
        /// <summary>
        /// byte limits the index to 0 through 255; larger or negative values make deserialization
        /// throw, and a missing element leaves 0.
        /// </summary>
        private byte indexField;
        
        private bool installedField;
        
        private bool all_parts_installedField;
        
        /// <summary>
        /// Plain text holding whatever language value the XML supplies; no format is enforced.
        /// </summary>
        private string localizationField;
        
        private protocolGameContent_localizations content_localizationsField;
        
        private string client_typeField;
        
        private bool show_guideField;
        
        private string version_nameField;
        
        private protocolGameUpdate_urls update_urlsField;
        
        /// <summary>
        /// With an object type and no xsi:type hint, XmlSerializer has no class to map into, so it
        /// keeps the element's content as untyped XML nodes; readers must inspect that content at
        /// runtime rather than cast it to a known type.
        /// </summary>
        private object corrupt_partsField;
        
        private protocolGameVersion[] part_versionsField;
        
        private protocolGameParameters parametersField;
        
        /// <summary>
        /// Same untyped handling as corrupt_parts: the content is not mapped onto any class here.
        /// </summary>
        private object dlcField;
        
        private object accepted_for_preinstall_patchesField;
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public byte index {
            get {
                return this.indexField;
            }
            set {
                this.indexField = value;
            }
        }
        
        public bool installed {
            get {
                return this.installedField;
            }
            set {
                this.installedField = value;
            }
        }
        
        public bool all_parts_installed {
            get {
                return this.all_parts_installedField;
            }
            set {
                this.all_parts_installedField = value;
            }
        }
        
        public string localization {
            get {
                return this.localizationField;
            }
            set {
                this.localizationField = value;
            }
        }
        
        public protocolGameContent_localizations content_localizations {
            get {
                return this.content_localizationsField;
            }
            set {
                this.content_localizationsField = value;
            }
        }
        
        public string client_type {
            get {
                return this.client_typeField;
            }
            set {
                this.client_typeField = value;
            }
        }
        
        public bool show_guide {
            get {
                return this.show_guideField;
            }
            set {
                this.show_guideField = value;
            }
        }
        
        public string version_name {
            get {
                return this.version_nameField;
            }
            set {
                this.version_nameField = value;
            }
        }
        
        public protocolGameUpdate_urls update_urls {
            get {
                return this.update_urlsField;
            }
            set {
                this.update_urlsField = value;
            }
        }
        
        public object corrupt_parts {
            get {
                return this.corrupt_partsField;
            }
            set {
                this.corrupt_partsField = value;
            }
        }
        
        /// <summary>
        /// Read from a part_versions wrapper with one version element per entry in document order;
        /// IsNullable=false means no xsi:nil placeholders are written for entries.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("version", IsNullable=false)]
        public protocolGameVersion[] part_versions {
            get {
                return this.part_versionsField;
            }
            set {
                this.part_versionsField = value;
            }
        }
        
        /// <summary>
        /// Null when the parameters element is absent, so callers must check before reading its
        /// members.
        /// </summary>
        public protocolGameParameters parameters {
            get {
                return this.parametersField;
            }
            set {
                this.parametersField = value;
            }
        }
        
        public object dlc {
            get {
                return this.dlcField;
            }
            set {
                this.dlcField = value;
            }
        }
        
        public object accepted_for_preinstall_patches {
            get {
                return this.accepted_for_preinstall_patchesField;
            }
            set {
                this.accepted_for_preinstall_patchesField = value;
            }
        }
    }
}
