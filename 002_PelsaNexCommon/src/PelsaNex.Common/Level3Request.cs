/*
 * A string IDPais and an int IDNivel2, which is 0 when not given.
 */
namespace PelsaNex.Models
{
    public class Level3Request
    {
        public string IDPais { get; set; }
        public int IDNivel2 { get; set; }
    }
}
