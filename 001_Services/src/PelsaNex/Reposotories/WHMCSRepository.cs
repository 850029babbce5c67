/*
 * Talks to the WHMCS API and to one plan-status stored procedure. Every API call builds a URL from
 * app settings that carries the action and credentials as query parameters. PostAsyncWithNoBody
 * then sends it with one shared HttpClient and turns any unusable reply into null.
 * GetUserPlanStatus instead reads a user's used counts for a country through RequestRepository.
 */
using PelsaNex.Models;
using PelsaNex.Repositories;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;

namespace PelsaNex.Reposotories
{
    public class WHMCSRepository
    {
		/// <summary>
		/// One static client serves every call in the process.
		/// </summary>
		private static HttpClient client = new HttpClient();
        private static string getUrl(string action, bool extend_api = false)
        {
            // The extend_api flag picks the WhmcsExtendApiUrl setting instead of WhmcsApiUrl; a
            // missing key makes ToString throw NullReferenceException.
            string api_url = ConfigurationManager.AppSettings[extend_api? "WhmcsExtendApiUrl" : "WhmcsApiUrl"].ToString();
            string identifier = ConfigurationManager.AppSettings["WhmcsIdentifier"].ToString();
            string secret = ConfigurationManager.AppSettings["WhmcsSecret"].ToString();
            return $"{api_url}?responsetype=JSON&identifier={identifier}&secret={secret}&action={action}";
        }
        public static async Task<WhmcsClientsDetailsResponseModel> GetClientsDetailsByEmailAsync(string email)
        {
            // Only the email is escaped, and a null email becomes an empty value; the client and
            // order ids below are inserted as given.
            string url = getUrl("GetClientsDetails") + $"&email={Uri.EscapeDataString(email ?? "")}";
            return await PostAsyncWithNoBody<WhmcsClientsDetailsResponseModel>(url);
        }

        public static async Task<WhmcsClientsProductsResponseModel> GetClientsProductsByIdAsync(string id)
        {
            string url = getUrl("GetClientsProducts") + $"&clientid={id}";
            return await PostAsyncWithNoBody<WhmcsClientsProductsResponseModel>(url);
        }

        private static async Task<T> PostAsyncWithNoBody<T>(string path) where T : WhmcsBaseModel
        {
            var request = new HttpRequestMessage(HttpMethod.Post, path);
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            HttpResponseMessage response = await client.SendAsync(request);
            // Four cases give null: a non-success HTTP status, a text/plain body, a body that
            // deserializes to null, or a result other than "success".
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            if (response.Content.Headers.ContentType.MediaType == "text/plain")
            {
                return null;
            }
            var result = await response.Content.ReadAsAsync<T>();
            if(result == null || result.result != "success")
            {
                return null;
            }
            return result;
        }

		public static async Task<OrderAddonResponse> GetOrderAddons(long orderId)
		{
			string url = $"{getUrl("GetOrderAddons", true)}&orderid={orderId}";
			return await PostAsyncWithNoBody<OrderAddonResponse>(url);
		}

        public static UserPlanStatusUsed GetUserPlanStatus(string userId, string country)
        {
            GetUserPlanStatusStoredProcedure procedure = new GetUserPlanStatusStoredProcedure
            {
                UserId = int.Parse(userId),
                Country = country
            };
            try
            {
                List<UserPlanStatusUsed> result = RequestRepository.Request<UserPlanStatusUsed>("MP_GET_USER_PLAN_STATUS", procedure);
                if (result.Count <= 0)
                {
                    return null;
                }
                return result[0];
            }
            catch (SqlException e)
            {
                Debug.WriteLine(e.Message);
                // The SQL error is written to debug output and then rethrown with its original
                // stack trace.
                throw;
            }
        }
    }
}
