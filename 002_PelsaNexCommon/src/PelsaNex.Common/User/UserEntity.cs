/*
 * One row of IDUsuario, Nombres, Apellido and Mail strings with a DeBaja flag that is false until
 * set.
 */
namespace PelsaNex.Entities.User
{
    public class UserEntity
    {
        public string IDUsuario { get; set; }
        public string Nombres { get; set; }
        public string Apellido { get; set; }
        public string Mail { get; set; }
        public bool DeBaja { get; set; }
    }
}
