/*
 * XmlSerializer mappings for the launcher's last.xml game manifest. Manifest is the root element;
 * its attributes, all kept as strings, carry build, install and run data, while the Misc child
 * carries launch settings and the GAMEID used to match a manifest to a game. RunCheck holds a list
 * of Item entries, each describing a file by kind, size, MD5 and name.
 */
using ClassLibraryUC3;
using System.Collections.Generic;
using System.Xml.Serialization;
using MyLog;

namespace VersionUC3
{
    /// <summary>
    /// Attribute names must match the XML exactly, including case; an attribute that is absent or
    /// named differently deserializes to null rather than failing.
    /// </summary>
    [XmlRoot(ElementName = "Misc")]
    public class Misc
    {
        [XmlAttribute(AttributeName = "EXEFILENAME")]
        public string EXEFILENAME { get; set; }
        [XmlAttribute(AttributeName = "EXEFILENAME64BIT")]
        public string EXEFILENAME64BIT { get; set; }
        [XmlAttribute(AttributeName = "EXEPARAMS")]
        public string EXEPARAMS { get; set; }
        [XmlAttribute(AttributeName = "EXEPARAMS64BIT")]
        public string EXEPARAMS64BIT { get; set; }
        [XmlAttribute(AttributeName = "SZPERSIDPARAM")]
        public string SZPERSIDPARAM { get; set; }
        [XmlAttribute(AttributeName = "SZTOKENPARAM")]
        public string SZTOKENPARAM { get; set; }
        [XmlAttribute(AttributeName = "MYCOMCODEPARAM")]
        public string MYCOMCODEPARAM { get; set; }
        [XmlAttribute(AttributeName = "MYCOMGAMEACCOUNTPARAM")]
        public string MYCOMGAMEACCOUNTPARAM { get; set; }
        [XmlAttribute(AttributeName = "EXTDIAG")]
        public string EXTDIAG { get; set; }
        [XmlAttribute(AttributeName = "EXTDIAG2")]
        public string EXTDIAG2 { get; set; }
        [XmlAttribute(AttributeName = "DXWEBSETUP")]
        public string DXWEBSETUP { get; set; }
        [XmlAttribute(AttributeName = "MRACLAUNCHER")]
        public string MRACLAUNCHER { get; set; }
        [XmlAttribute(AttributeName = "DXWEBSETUPDEPS")]
        public string DXWEBSETUPDEPS { get; set; }
        [XmlAttribute(AttributeName = "GAMESERVERDIAG")]
        public string GAMESERVERDIAG { get; set; }
        [XmlAttribute(AttributeName = "CRASHPATHS")]
        public string CRASHPATHS { get; set; }
        [XmlAttribute(AttributeName = "CRASHFILTERS")]
        public string CRASHFILTERS { get; set; }
        /// <summary>
        /// VkPlay compares this with the requested id by ordinal string equality, so any difference
        /// in case or whitespace prevents a match.
        /// </summary>
        [XmlAttribute(AttributeName = "GAMEID")]
        public string GAMEID { get; set; }
    }

    [XmlRoot(ElementName = "Item")]
    public class Item
    {
        [XmlAttribute(AttributeName = "Kind")]
        public string Kind { get; set; }
        [XmlAttribute(AttributeName = "Size")]
        public string Size { get; set; }
        [XmlAttribute(AttributeName = "MD5")]
        public string MD5 { get; set; }
        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }
    }

    [XmlRoot(ElementName = "RunCheck")]
    public class RunCheck
    {
        /// <summary>
        /// Each repeated Item child of RunCheck is collected into this list; XmlElement on a List
        /// maps them without a wrapping element.
        /// </summary>
        [XmlElement(ElementName = "Item")]
        public List<Item> Item { get; set; }
    }

    [XmlRoot(ElementName = "Manifest")]
    public class Manifest
    {
        [XmlElement(ElementName = "Misc")]
        public Misc Misc { get; set; }
        [XmlElement(ElementName = "RunCheck")]
        public RunCheck RunCheck { get; set; }
        [XmlAttribute(AttributeName = "AutoUpdate")]
        public string AutoUpdate { get; set; }
        /// <summary>
        /// Becomes LocalSteam.buildid in VkPlay.ReadManifest; a missing attribute leaves it null,
        /// which GetGamesPath reads as no match.
        /// </summary>
        [XmlAttribute(AttributeName = "Build")]
        public string Build { get; set; }
        [XmlAttribute(AttributeName = "NeedVerification")]
        public string NeedVerification { get; set; }
        /// <summary>
        /// VkPlay treats this as a flag: only the exact text "1" sets state_flags true, and any
        /// other value, or none, sets it false.
        /// </summary>
        [XmlAttribute(AttributeName = "Pure")]
        public string Pure { get; set; }
        /// <summary>
        /// Times and counters stay unparsed strings here, so any numeric use needs explicit
        /// parsing.
        /// </summary>
        [XmlAttribute(AttributeName = "VersionUnixTime")]
        public string VersionUnixTime { get; set; }
        [XmlAttribute(AttributeName = "VersionNum")]
        public string VersionNum { get; set; }
        [XmlAttribute(AttributeName = "InstallDate")]
        public string InstallDate { get; set; }
        [XmlAttribute(AttributeName = "PatchInstallDate")]
        public string PatchInstallDate { get; set; }
        [XmlAttribute(AttributeName = "TimeStamp")]
        public string TimeStamp { get; set; }
        [XmlAttribute(AttributeName = "RunningTime")]
        public string RunningTime { get; set; }
        [XmlAttribute(AttributeName = "RunCount")]
        public string RunCount { get; set; }
        [XmlAttribute(AttributeName = "ShownLicenseId")]
        public string ShownLicenseId { get; set; }
        [XmlAttribute(AttributeName = "ClientBits")]
        public string ClientBits { get; set; }
        [XmlAttribute(AttributeName = "Tamper")]
        public string Tamper { get; set; }
    }
}
