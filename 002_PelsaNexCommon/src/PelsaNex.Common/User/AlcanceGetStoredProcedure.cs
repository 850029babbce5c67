/*
 * The same two ints as AlcanceGetRequest, without the explicit 0 default.
 */
namespace PelsaNex.Entities.User
{
    public class AlcanceGetStoredProcedure
    {
        public int IDUsuarioPais { get; set; }
        public int IDPlanta { get; set; }
    }
}
