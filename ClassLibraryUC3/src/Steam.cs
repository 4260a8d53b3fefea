using ProtoBuf;

namespace ClassLibraryUC3 {
    /// <summary>
    /// Settings blocks kept under field 1 of Valve, ValveLocal and ValveOld. Nothing reads a
    /// member of them yet, so they hold none.
    /// </summary>
    [ProtoContract]
    public class Steam {
    }

    [ProtoContract]
    public class SteamLocal {
    }

    [ProtoContract]
    public class SteamOld {
    }
}
