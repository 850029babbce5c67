/*
 * A string IDPais with an int IDNivel4 that is 0 when not given.
 */
namespace PelsaNex.Models
{
    public class Level4GetRequest
    {
        public string IDPais { get; set; }
        public int IDNivel4 { get; set; } = 0;
    }
}
