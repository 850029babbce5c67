/*
 * Holds only an IDPais string, which stays null until set.
 */
namespace PelsaNex.Models
{
    public class Level2Request
    {
        public string IDPais { get; set; }
    }
}
