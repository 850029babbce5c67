/*
 * Both ids are ints; IDPlanta is set to 0 explicitly, which matches the int default.
 */
namespace PelsaNex.Models.User
{
    public class AlcanceGetRequest
    {
        public int IDUsuarioPais { get; set; }
        public int IDPlanta { get; set; } = 0;
    }
}
