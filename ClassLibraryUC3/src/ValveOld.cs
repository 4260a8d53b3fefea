/*
 * Protobuf contract wrapping one SteamOld as field 1, non-null on construction.
 */
using ClassLibraryUC3;
using ProtoBuf;

namespace ClassLibraryUC3 {
    [ProtoContract]
    public class ValveOld {
        [ProtoMember(1)]
        public SteamOld Steam { get; set; } = new SteamOld();
    }
}
