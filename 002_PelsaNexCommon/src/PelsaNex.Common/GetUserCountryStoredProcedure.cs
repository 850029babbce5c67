/*
 * Holds one User string, which stays null until set.
 */
namespace PelsaNex.Models
{
    public class GetUserCountryStoredProcedure
    {
        public string User { get; set; }
    }
}
