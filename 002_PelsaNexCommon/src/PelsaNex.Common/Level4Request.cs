/*
 * Both ids are ints here, IDPais included, unlike the string IDPais in the other Level requests.
 */
namespace PelsaNex.Models
{
    public class Level4Request
    {
        public int IDPais { get; set; }
        public int IDNivel3 { get; set; }
    }
}
