using Newtonsoft.Json;
using System.ServiceModel;

namespace RgAuthWcf.Model
{
    /// <summary>
    /// Состояние компьютера
    /// </summary>
    public enum ComputerStatus
    {
        /// <summary>
        /// Values follow declaration order from 0, so reordering changes what the numbers mean.
        /// </summary>
        none,
        ask_game_run,
        game_run
    }
    #region https://lan-game.github.io/openapi/

    #region LanGameAPIModel

    /// <summary>
    /// Deserialized from integers by position, so members must keep this order: tovar is 0, paket
    /// 1, compleks 2.
    /// </summary>
    public enum ProductTypeinteger
    {
        tovar,
        paket,
        compleks,
    }
    public enum ExpireAfterTypeinteger
    {
        t0,
        t1,
        t2,
    }
    public enum DayOfWeekinteger
    {
        /// <summary>
        /// Sunday is 0, matching the integer days sent by the API.
        /// </summary>
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
    }
    public enum PurchaseOptionTypeinteger
    {
        t0,
        t1,
    }
    public enum ExpireFromOptionTypeinteger
    {
        t0,
        t1,
    }
    public enum UserProductTimeType
    {
        t0,
        t1,
    }
    public enum SessionStateinteger
    {
        /// <summary>
        /// Member names hold the API numbers but the enum values are positional: s5 is 3, s9 is 4,
        /// s17 is 5 and s33 is 6, so an integer 5 from the API maps to s17, not s5.
        /// </summary>
        s0,
        s1,
        s2,
        s5,
        s9,
        s17,
        s33,
    }

    #endregion
    #endregion
}
