/*
 * Wraps a RestSharp client around one host for calls to the LanGame API, with JSON accepted and an
 * optional API key sent on every request. Public methods fill a Rest_Contener with a path and verb
 * and pass it to one of two private senders. Http reads the reply as a status/data envelope;
 * HttpLocal takes the whole reply body as JSON. Each public method then converts result_object to
 * its model type with the shared jsonSerializer. Any reply other than 200 OK is logged and raised
 * as an exception, so callers only ever get a successful result back.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using RgAuthWcf.Model;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace RgAuthWcf.API
{
    /// <summary>
    /// https://github.com/lan-game/openapi
    /// </summary>
    public class LanGameAPI
    {
        private RestClient RestClient = null;
        /// <summary>
        /// Used when parsing raw reply text. Populate fills members that are missing from the JSON
        /// with their declared default values.
        /// </summary>
        JsonSerializerSettings serializerSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Include,
            DefaultValueHandling = DefaultValueHandling.Populate,
        };
        /// <summary>
        /// Has the same settings as serializerSettings, but is used for the second step, turning an
        /// already parsed JToken into a model object.
        /// </summary>
        JsonSerializer jsonSerializer = new JsonSerializer
        {
            NullValueHandling = NullValueHandling.Include,
            DefaultValueHandling = DefaultValueHandling.Populate,
        };
        public LanGameAPI(string host, string x_api_key)
        {
            // Log entries mark each step of client setup, so a failing step can be found in the
            // log.
            MyLog.AddLog.Insert("20" + host);
            var Options = new RestClientOptions(host);
            MyLog.AddLog.Insert("21");
            RestClient = new RestClient(Options);
            MyLog.AddLog.Insert("22");
            // Default headers go on every request this client sends, so they are set once here and
            // not in Http or HttpLocal.
            RestClient.AddDefaultHeader("Accept", "application/json");
            MyLog.AddLog.Insert("23");
            // With a null or empty key, no X-API-KEY header is sent at all, not even an empty one.
            if (!string.IsNullOrEmpty(x_api_key))
            {
                RestClient.AddDefaultHeader("X-API-KEY", x_api_key);
            }
        }
        private async Task<LanGameAPIModel> Http(Rest_Contener cF_Contener)
        {
            LanGameAPIModel response_LanGameAPIModel = new LanGameAPIModel();
            var request = new RestRequest(cF_Contener.url, cF_Contener.method);
            // GET calls leave data null, so they go out with no body.
            if (cF_Contener.data != null)
            {
                request.AddBody(cF_Contener.data, "application/json");
            }
            var response = await RestClient.ExecuteAsync(request);
            // Only 200 counts as success. Any other status, including other 2xx codes, goes to the
            // error branch.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The reply must be an envelope with status and data. status becomes result and
                // data becomes result_object, which callers convert further.
                LanGameAPI_Shema LanGameAPI_Shema = JsonConvert.DeserializeObject<LanGameAPI_Shema>(response.Content, serializerSettings);
                response_LanGameAPIModel.result = LanGameAPI_Shema.status;
                response_LanGameAPIModel.result_object = LanGameAPI_Shema.data;
            }
            else
            {
                response_LanGameAPIModel.result = false;
                response_LanGameAPIModel.error = response.Content;
                await MyLog.AddLog.InsertAsync("LanGameAPI:" + cF_Contener.url + "error" + response_LanGameAPIModel.error, "Http");
                // The result model built above is never returned on this path. The caller gets an
                // ArgumentNullException created from the response body.
                throw new ArgumentNullException(response_LanGameAPIModel.error);
            }
            return response_LanGameAPIModel;
        }
        private async Task<LanGameAPIModel> HttpLocal(Rest_Contener cF_Contener)
        {
            LanGameAPIModel response_LanGameAPIModel = new LanGameAPIModel();
            var request = new RestRequest(cF_Contener.url, cF_Contener.method);
            if (cF_Contener.data != null)
            {
                request.AddBody(cF_Contener.data, "application/json");
            }
            var response = await RestClient.ExecuteAsync(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                await MyLog.AddLog.InsertAsync(response.Content, "HttpLocal");
                // No envelope is expected here. The whole body, object or array, becomes
                // result_object, and result is set to true.
                JContainer LanGameAPI_Shema = JsonConvert.DeserializeObject<JContainer>(response.Content, serializerSettings);
                response_LanGameAPIModel.result = true;
                response_LanGameAPIModel.result_object = LanGameAPI_Shema;
            }
            else
            {
                response_LanGameAPIModel.result = false;
                // ErrorMessage is appended so that transport failures with no body still leave
                // text in the log and in the exception.
                response_LanGameAPIModel.error = response.Content + response.ErrorMessage;
                await MyLog.AddLog.InsertAsync("LanGameAPI:" + cF_Contener.url + "error" + response_LanGameAPIModel.error, "HttpLocal");
                throw new ArgumentNullException(response_LanGameAPIModel.error);
            }
            return response_LanGameAPIModel;
        }
        public async Task<LocalStatus> ShowConfig()
        {
            Rest_Contener rest_Contener = new Rest_Contener();
            rest_Contener.url = "/F5/ShowConfig";
            rest_Contener.method = Method.Get;
            var response = await HttpLocal(rest_Contener);
            // Reads LocalStatus from the root of the reply, because HttpLocal keeps the full body.
            return ((JToken)response.result_object).ToObject<LocalStatus>(jsonSerializer);
        }
        /// <summary>
        /// Список всех товаров
        /// </summary>
        /// <returns></returns>
        public async Task<List<TariffsTypeGroupsResponse>> GetAllProducts()
        {
            Rest_Contener rest_Contener = new Rest_Contener();
            rest_Contener.url = "/public_api/tariffs/types_groups/list";
            rest_Contener.method = Method.Get;
            var response = await Http(rest_Contener);
            // In this call data is a JSON array, converted to a list.
            return ((JToken)response.result_object).ToObject<List<TariffsTypeGroupsResponse>>(jsonSerializer);
        }
        /// <summary>
        /// Получение списка сессий и доступного во сессиях времени гостя
        /// </summary>
        /// <returns></returns>
        public async Task<List<GuestSessionsResponse>> GetGuestSessionsResponse(int page, int limit = 100)
        {
            Rest_Contener rest_Contener = new Rest_Contener();
            // Query string is built by concatenation. For example, page 2 with the default limit
            // gives "/public_api/guests/sessions?page_limit=100&page=2".
            rest_Contener.url = "/public_api/guests/sessions?page_limit=" + limit + "&page=" + page;
            rest_Contener.method = Method.Get;
            var response = await Http(rest_Contener);
            return ((JToken)response.result_object).ToObject<List<GuestSessionsResponse>>(jsonSerializer);
        }
    }
}
