/*
 * Plain data classes for nested configuration trees. SharedConfigStore holds software, Valve and
 * Steam with per-app entries, plus JS client storage, and LocalconfigUser holds the user local
 * store. Property initializers build each nested section and dictionary on construction, so a new
 * root can be filled without null checks. The exception is SteamUserLocalConfigStore.Apps, which
 * starts null. Setting values are kept as strings such as "0" and "1" rather than bools or
 * numbers.
 */
using System.Collections.Generic;

namespace VersionUC3
{
    /// <summary>
    /// A name and value pair of strings. It has no initializers, so both start null.
    /// </summary>
    public class Enule
    {
        public string Name { get; set; }
        public string ValueEnule { get; set; }
    }

    public class SharedConfigStore
    {
        public UserRoamingConfigStore userRoamingConfigStore { get; set; } = new UserRoamingConfigStore();

    }
    public class UserRoamingConfigStore
    {
        public SharedConfigStoreSoftware software { get; set; } = new SharedConfigStoreSoftware();
        public JSClientStorage jSClientStorage { get; set; } = new JSClientStorage();
    }

    public class LocalconfigUser
    {
        public UserLocalConfigStore userLocalConfigStore { get; set; } = new UserLocalConfigStore();
    }
    public class SharedConfigStoreSoftware
    {
        public SharedConfigStoreValve Valve { get; set; } = new SharedConfigStoreValve();
    }

    public class SharedConfigStoreValve
    {
        public SharedConfigStoreSteam Steam { get; set; } = new SharedConfigStoreSteam();
    }

    public class SharedConfigStoreSteam
    {
        /// <summary>
        /// Both survey fields start as empty strings rather than null.
        /// </summary>
        public string SurveyDate { get; set; } = string.Empty;
        public string SurveyDateVersion { get; set; } = string.Empty;

        /// <summary>
        /// Keys are app ids as strings, and each new SharedConfigStoreApp starts with cloudenabled
        /// "1".
        /// </summary>
        public Dictionary<string, SharedConfigStoreApp> apps { get; set; } = new Dictionary<string, SharedConfigStoreApp>();
    }

    public class SharedConfigStoreApp
    {
        public string cloudenabled { get; set; } = "1";
    }

    public class JSClientStorage
    {
        /// <summary>
        /// A string-to-string map created empty.
        /// </summary>
        public Dictionary<string, string> timeline_intro { get; set; }
            = new Dictionary<string, string>();
    }

    public class UserLocalConfigStore
    {
        public Broadcast broadcast { get; set; } = new Broadcast();
        public SoftwareUserLocalConfigStore software { get; set; } = new SoftwareUserLocalConfigStore();
        public SoftwareUserLocalConfigStreaming_v2 streaming_v2 { get; set; } = new SoftwareUserLocalConfigStreaming_v2();
        /// <summary>
        /// These flags are strings that default to "0", matching the string-typed values used
        /// throughout these classes.
        /// </summary>
        public string LibraryLowBandwidthMode { get; set; } = "0";
        public string LibraryDisableCommunityContent { get; set; } = "0";
        /// <summary>
        /// Ticket entries keyed and valued by string, starting empty.
        /// </summary>
        public Dictionary<string,string> apptickets { get; set; } = new Dictionary<string,string>();
        public SoftwareUserLocalConfigPeerContent PeerContent { get; set; } = new SoftwareUserLocalConfigPeerContent();
    }

    public class SoftwareUserLocalConfigPeerContent
    {
        /// <summary>
        /// Both modes default to the string "0".
        /// </summary>
        public string ClientMode { get; set; } = "0";
        public string ServerMode { get; set; } = "0";
    }

    public class SoftwareUserLocalConfigStreaming_v2
    {
        /// <summary>
        /// Streaming fields default to empty strings, so they are present but blank until set.
        /// </summary>
        public string EnableStreaming { get; set; } = "";
        public string DefaultAudioDevice { get; set; } = "";
        public string DefaultAudioDeviceName { get; set; } = "";

    }

    public class Broadcast
    {
        public string Permissions { get; set; } = "";
    }

    public class SoftwareUserLocalConfigStore
    {
        public ValveUserLocalConfigStore valve { get; set; } = new ValveUserLocalConfigStore();
    }

    public class ValveUserLocalConfigStore
    {
        public SteamUserLocalConfigStore steam { get; set; } = new SteamUserLocalConfigStore();
    }

    public class SteamUserLocalConfigStore
    {
        public string LastPlayedTimesSyncTime { get; set; } = "";
        public string PlayerLevel { get; set; } = "";
        /// <summary>
        /// Apps has no initializer and is null on a new instance, so it must be assigned before
        /// entries are added. Its inner values are object, so one app entry can mix strings and
        /// nested maps.
        /// </summary>
        public Dictionary<string, Dictionary<string, object>> Apps { get; set; }
    }

    public class GameConfigUserLocalConfigStore
    {
        /// <summary>
        /// Both maps start empty. cloud holds string values, and value accepts any object,
        /// including nested dictionaries.
        /// </summary>
        public Dictionary<string, string> cloud { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, object> value { get; set; } = new Dictionary<string, object>();
    }

}
