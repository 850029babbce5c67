/*
 * Shapes the reply of the WHMCS GetOrderAddons call. Lower-case property names match the JSON
 * keys, and the inherited result field decides whether the reply is accepted.
 */
using System.Collections.Generic;

namespace PelsaNex.Reposotories
{
    public class OrderAddon
    {
        public int id { get; set; }
        public int orderid { get; set; }
        public int addonid { get; set; }
        public int userid { get; set; }
        public int qty { get; set; }
        public string name { get; set; }
        public string status { get; set; }
    }

    public class OrderAddonResponse: WhmcsBaseModel
    {
        public string status { get; set; }
        public string message { get; set; }
        public List<OrderAddon> data { get; set; }
    }
}
