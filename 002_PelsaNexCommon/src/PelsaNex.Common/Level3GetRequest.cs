/*
 * A string IDPais with an int IDNivel3 that is 0 when not given.
 */
namespace PelsaNex.Models
{
    public class Level3GetRequest
    {
        public string IDPais { get; set; }
        public int IDNivel3 { get; set; } = 0;
    }
}
