/*
 * Holds one Uuid string, which stays null until set.
 */
namespace PelsaNex.Models
{
    public class GetUserStatusStoredProcedure
    {
        public string Uuid {get; set;}
    }
}
