/*
 * Declares enums for the computer's game-run state and for the integer codes used in LanGame API
 * models. The code-mirroring enums get their values from position, except SessionStateinteger,
 * which sets its values explicitly.
 */
using Newtonsoft.Json;
using System.ServiceModel;

namespace RgAuthWcf.Model
{
    /// <summary>
    /// Состояние компьютера
    /// </summary>
    public enum ComputerStatus
    {
        none,
        ask_game_run,
        game_run
    }
    #region https://lan-game.github.io/openapi/

    #region LanGameAPIModel

    /// <summary>
    /// Without explicit values, tovar is 0, paket is 1 and compleks is 2, matching the integer
    /// codes.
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
        /// Sunday is 0 and Saturday is 6.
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
        /// The values are set explicitly and are not contiguous, so a new member must be given its
        /// own value.
        /// </summary>
        s0 = 0,
        s1 = 1,
        s2 = 2,
        s5 = 5,
        s9 = 9,
        s17 = 17,
        s33 = 33,
    }

    #endregion
    #endregion
}
