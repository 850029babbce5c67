/*
 * Mirrors the nested JSON of the WHMCS GetClientsProducts reply, in which each list sits one level
 * down: products.product holds the items, and each item's configoptions.configoption holds its
 * options. The wrapper classes each carry just that one list, so deserialization follows the
 * nesting.
 */
using System.Collections.Generic;

namespace PelsaNex.Reposotories
{
    public class WhmcsProductConfigOption
    {
        public int id { get; set; }
        public string option { get; set; }
        public string type { get; set; }
        public string value { get; set; }
    }

    public class WhmcsProductConfigOptions
    {
        public List<WhmcsProductConfigOption> configoption { get; set; }
    }

    public class WhmcsProduct
    {
        public long id { get; set; }
        public long clientid { get; set; }
        public long orderid { get; set; }
        public long ordernumber { get; set; }
        public string regdate { get; set; }
        public string name { get; set; }
        public string translated_name { get; set; }
        public string status { get; set; }
        public WhmcsProductConfigOptions configoptions { get; set; }
    }

    public class WhmcsProducts
    {
        public List<WhmcsProduct> product { get; set; }
    }

    public class WhmcsClientsProductsResponseModel:WhmcsBaseModel
    {
        /// <summary>
        /// clientid is text here, while each product's own clientid is a long.
        /// </summary>
        public string clientid { get; set; }
        public int totalresults { get; set; }
        public WhmcsProducts products { get; set; }
    }
}
