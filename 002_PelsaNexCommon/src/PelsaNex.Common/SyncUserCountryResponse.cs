/*
 * A Status string, an int IDUsuarioPais and an Error string; IDUsuarioPais is a string in
 * GetUserCountryResponse.
 */
using PelsaNex.Entities.User;

namespace PelsaNex.Models
{
    public class SyncUserCountryResponse
    {
        public string Status { get; set; }
        public int IDUsuarioPais { get; set; }
        public string Error { get; set; }
    }
}
