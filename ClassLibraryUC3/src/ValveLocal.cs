/*
 * Protobuf contract wrapping one SteamLocal as field 1, non-null on construction.
 */
using ClassLibraryUC3;
using ProtoBuf;

namespace ClassLibraryUC3 {
    [ProtoContract]
    public class ValveLocal {
        [ProtoMember(1)]
        public SteamLocal Steam { get; set; } = new SteamLocal();
    }
}
