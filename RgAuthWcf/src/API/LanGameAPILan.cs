/*
 * Reads the local status from a fixed service on this machine over HttpClient, as a lighter
 * version of the LanGame client's ShowConfig. ShowConfig builds a Rest_Contener and HttpLocal
 * sends it, then the reply is parsed as raw JSON and converted to LocalStatus.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RgAuthWcf.Model;
using System.Net.Http;
using System.Threading.Tasks;

namespace RgAuthWcf.API
{
    public class LanGameAPILan
    {
        private HttpClient client = null;
        JsonSerializerSettings serializerSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Include,
            DefaultValueHandling = DefaultValueHandling.Populate,
        };
        JsonSerializer jsonSerializer = new JsonSerializer
        {
            NullValueHandling = NullValueHandling.Include,
            DefaultValueHandling = DefaultValueHandling.Populate,
        };
        public LanGameAPILan()
        {
            // Each instance owns its own HttpClient, which every call reuses.
            client = new HttpClient();
        }
        private async Task<LanGameAPIModel> HttpLocal(Rest_Contener cF_Contener)
        {
            LanGameAPIModel response_LanGameAPIModel = new LanGameAPIModel();
            // The path is added to a fixed loopback HTTPS address and port, so no host is
            // configured.
            var url = "https://127.0.0.1:2556" + cF_Contener.url;
            // The request is always a GET. The method and data fields of cF_Contener are not used
            // here.
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Add("Accept", "application/json");
            var response = await client.SendAsync(request);
            // The body is read before the status check so that it can be logged on success and
            // stored as error text on failure.
            var result = await response.Content.ReadAsStringAsync();

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                await MyLog.AddLog.InsertAsync(result, "HttpLocal");
                JContainer LanGameAPI_Shema = JsonConvert.DeserializeObject<JContainer>(result, serializerSettings);
                response_LanGameAPIModel.result = true;
                response_LanGameAPIModel.result_object = LanGameAPI_Shema;
            }
            else
            {
                response_LanGameAPIModel.result = false;
                response_LanGameAPIModel.error = result;
                await MyLog.AddLog.InsertAsync("LanGameAPI:" + cF_Contener.url + "error" + response_LanGameAPIModel.error, "HttpLocal");
                // Callers never get the result=false model. An exception carrying the body is
                // raised.
                throw new System.ArgumentNullException(response_LanGameAPIModel.error);
            }
            return response_LanGameAPIModel;
        }
        public async Task<LocalStatus> ShowConfig()
        {
            Rest_Contener rest_Contener = new Rest_Contener();
            rest_Contener.url = "/F5/ShowConfig";
            // Set only to fill the container. HttpLocal above ignores it.
            rest_Contener.method = RestSharp.Method.Get;
            var response = await HttpLocal(rest_Contener);
            return ((JToken)response.result_object).ToObject<LocalStatus>(jsonSerializer);
        }
    }
}
