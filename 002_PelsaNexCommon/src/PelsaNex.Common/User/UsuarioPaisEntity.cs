/*
 * Three string ids, an Error string and a DeBaja bool; IDUsuarioPais is a string here but an int
 * in SyncUserCountryResponse.
 */
namespace PelsaNex.Entities.User
{
    public class UsuarioPaisEntity
    {
        public string IDUsuarioPais { get; set; }
        public string IDPais { get; set; }
        public string IDUsuario { get; set; }
        public string Error { get; set; }
        public bool DeBaja { get; set; }
    }
}
