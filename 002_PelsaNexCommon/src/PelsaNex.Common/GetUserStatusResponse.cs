/*
 * Holds a Status string and an Error string, both null until set.
 */
namespace PelsaNex.Models
{
    public class GetUserStatusResponse
    {
        public string Status {get; set;}
        public string Error {get; set;}
    }
}
