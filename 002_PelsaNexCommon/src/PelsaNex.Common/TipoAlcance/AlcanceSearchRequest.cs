/*
 * Holds only an IDPais string, which stays null until set.
 */
namespace PelsaNex.Models.TipoAlcance
{
    public class AlcanceSearchRequest
    {
        public string IDPais { get; set; }
    }
}
