using RestSharp;
using System.Runtime.Serialization;

namespace RgAuthWcf.Model
{
    /// <summary>
    /// What LanGameAPI's calls hand on: the answer's status, its data and, on failure, the body.
    /// </summary>
    public class LanGameAPIModel
    {
        public bool result { get; set; }
        public object result_object { get; set; }
        public string error { get; set; }
    }

    /// <summary>
    /// One request: the path under the host, the method and an optional JSON body.
    /// </summary>
    public class Rest_Contener
    {
        public string url { get; set; }
        public Method method { get; set; }
        public object data { get; set; }
    }

    /// <summary>
    /// The API's answer envelope: {"status": true, "data": ...}.
    /// </summary>
    public class LanGameAPI_Shema
    {
        public bool status { get; set; }
        public object data { get; set; }
    }

    /// <summary>
    /// The local configuration that /F5/ShowConfig answers with.
    /// </summary>
    public class LocalStatus
    {
        public int club_id { get; set; }
        public string computer_name { get; set; }
        public string mac { get; set; }
    }

    /// <summary>
    /// A tariff group of /public_api/tariffs/types_groups/list; the enums are read from the API's
    /// integers.
    /// </summary>
    public class TariffsTypeGroupsResponse
    {
        public int id { get; set; }
        public string name { get; set; }
        public ProductTypeinteger product_type { get; set; }
        public ExpireAfterTypeinteger expire_after_type { get; set; }
        public DayOfWeekinteger day_of_week { get; set; }
        public PurchaseOptionTypeinteger purchase_option_type { get; set; }
        public ExpireFromOptionTypeinteger expire_from_option_type { get; set; }
    }

    /// <summary>
    /// A guest session of /public_api/guests/sessions.
    /// </summary>
    public class GuestSessionsResponse
    {
        public int id { get; set; }
        public string name { get; set; }
        public SessionStateinteger state { get; set; }
        public UserProductTimeType time_type { get; set; }
    }

    /// <summary>
    /// The computer's state, as the callback contract answers it.
    /// </summary>
    [DataContract]
    public class ComputerState
    {
        [DataMember]
        public ComputerStatus status { get; set; }
    }
}
