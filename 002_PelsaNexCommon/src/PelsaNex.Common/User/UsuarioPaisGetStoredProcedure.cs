/*
 * Holds only an IDUsuarioPais string, which stays null until set.
 */
namespace PelsaNex.Entities.User
{
    public class UsuarioPaisGetStoredProcedure
    {
        public string IDUsuarioPais { get; set; }
    }
}
