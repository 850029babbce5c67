/*
 * Plain data holder that pairs an alcance type name with an id string.
 */
namespace PelsaNex.Services
{
    public class AlcancesHistory
    {
        public string AlcanceType { get; set; }

        public string Id { get; set; }
    }
}
