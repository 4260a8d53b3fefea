namespace ClassLibraryUC3
{
    /// <summary>
    /// What every version reader answers: the game or launcher id, its build and whether it is
    /// installed and current.
    /// </summary>
    public class LocalSteam
    {
        public string id { get; set; }
        public string buildid { get; set; }
        public bool state_flags { get; set; }
    }

    /// <summary>
    /// Install lookups: the game's folder (or file) and the library or launcher folder it belongs to.
    /// </summary>
    public class InstallGame
    {
        public string PathGame { get; set; }
        public string PathLiberty { get; set; }
    }

    /// <summary>
    /// One product as the Battle.net Agent's product.db and .build.info describe it.
    /// </summary>
    public class LocalBattlenet
    {
        public string pathProduct { get; set; }
        public string buildid { get; set; }
        public bool state_flags { get; set; }
    }

    /// <summary>
    /// One process or module file: its name, path and certificate (or file) hash.
    /// </summary>
    public class ProcessList
    {
        public string name { get; set; }
        public string path { get; set; }
        public string hash { get; set; }
    }
}
