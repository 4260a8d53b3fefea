using ProtoBuf;
using System.Collections.Generic;

namespace ClassLibraryUC3 {
    /// <summary>
    /// The Battle.net Agent's product.db: field 1 repeats one entry per install.
    /// </summary>
    [ProtoContract]
    public class Fields {
        [ProtoMember(1)]
        public List<Entry> database { get; set; } = new List<Entry>();

        /// <summary>
        /// One install. Fields 3 and 4 are messages that Battlenet.ParceBD splits on their tag
        /// bytes, so they are kept as raw strings: 3 the user settings (1 the install path, 2 the
        /// region), 4 the cached product state (its base state, field 1, holds the version as 7).
        /// </summary>
        [ProtoContract]
        public class Entry {
            [ProtoMember(1)]
            public string productInstall { get; set; } = "";

            [ProtoMember(3)]
            public string activeProcesses { get; set; } = "";

            [ProtoMember(4)]
            public string productConfigs { get; set; } = "";
        }
    }
}
