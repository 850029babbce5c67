/*
 * A string IDPais with an int IDNivel2 that is 0 when not given.
 */
namespace PelsaNex.Models
{
    public class Level2GetRequest
    {
        public string IDPais { get; set; }
        public int IDNivel2 { get; set; } = 0;
    }
}
