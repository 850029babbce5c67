/*
 * DeBaja is an int here, while GetUserCountryResponse, UserEntity and UsuarioPaisEntity hold
 * DeBaja as a bool.
 */
namespace PelsaNex.Entities.User
{
    public class SyncUserCountryStoredProcedure
    {
        public string User { get; set; }
        public string Pais { get; set; }
        public int DeBaja { get; set; }
        public int IDPais { get; set; }
    }
}
