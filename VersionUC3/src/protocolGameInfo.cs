/*
 * Maps a game's game_info.xml onto classes that XmlSerializer fills. Protocol is the root, and its
 * game and application branches are reached through properties that carry no XML attribute. Each
 * protocolGameVersion records one part's name together with its installed and available versions,
 * held as text attributes. The member-less section classes let the serializer accept those
 * elements while keeping none of their contents, so nothing inside them can be read after loading.
 */
namespace VersionUC3
{
    /// <summary>
    /// Root of a game's game_info.xml, read with the default namespace "client".
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public class protocol {
        
        /// <summary>
        /// Having no XML attribute, this property is read by XmlSerializer from a child element of
        /// the root named game. When that element is absent the property stays null, so code that
        /// walks the tree must check it first.
        /// </summary>
        public protocolGame game { get; set; }
        
        /// <summary>
        /// This property is filled the same way from a child element named application, and it
        /// likewise stays null when the file has no such element.
        /// </summary>
        public protocolApplication application { get; set; }
    }
    
    /// <summary>
    /// One part of a game (client, locale, ...) with its installed and available versions.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class protocolGameVersion {
        
        /// <summary>
        /// This comes from an XML attribute on the part's element, not from a child element. A
        /// missing attribute leaves null rather than an empty string.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name { get; set; }
        
        /// <summary>
        /// This is kept as raw text and never parsed. MyVersion.ComparisonVer can compare it part
        /// by part as numbers: "10.0" against "9.0" gives 1, while an ordinal text compare would
        /// put "10.0" first.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string installed { get; set; }
        
        /// <summary>
        /// To compare this with installed, use MyVersion.ComparisonVer(installed, available). With
        /// installed "1.2" and available "1.10", the parts are 1,2 against 1,10, so the result is
        /// -1 and installed is the older one. A null on either side reads as no parts, so every
        /// part counts as 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string available { get; set; }
    }
    
    // Sections of the file that nothing here reads: they keep the type names the other protocol*
    // files give them and map no member.
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class protocolGameUpdate_urls {
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class protocolGameParameters {
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class protocolGameContent_localizations {
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class protocolApplicationLocalization_manager {
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class protocolApplicationUpcoming_updates {
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class protocolApplicationInstalled_redistributables {
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class protocolApplicationAgreement {
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class protocolApplicationGames_managerGame {
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class protocolApplicationGames_managerSchedule {
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class protocolApplicationUser_interfaceMain_windowMain_window {
    }
}
