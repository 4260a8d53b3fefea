/*
 * Protobuf contract wrapping one Steam as field 1, non-null on construction.
 */
using ClassLibraryUC3;
using ProtoBuf;

namespace ClassLibraryUC3 {
    [ProtoContract]
    public class Valve {
        [ProtoMember(1)]
        public Steam Steam { get; set; } = new Steam();
    }
}
