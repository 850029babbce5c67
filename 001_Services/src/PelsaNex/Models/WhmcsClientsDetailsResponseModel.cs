/*
 * Defines the shared WHMCS reply base, whose result must equal "success" for a reply to be
 * returned, and the client-details fields read from the GetClientsDetails call.
 */
using Newtonsoft.Json;
using System.Web;

namespace PelsaNex.Reposotories
{
    public abstract class WhmcsBaseModel
    {
        public string result { get; set; }
    }

    public class WhmcsClientsDetailsResponseModel: WhmcsBaseModel
    {
        public long userid { get; set; }
        public long client_id { get; set; }
        public long id { get; set; }
        public string uuid { get; set; }
        public long owner_user_id { get; set; }
        public string countryname { get; set; }
        public long phonecc { get; set; }
        public long currency { get; set; }
        public bool email_verified { get; set; }
        public string language { get; set; }
    }
}
