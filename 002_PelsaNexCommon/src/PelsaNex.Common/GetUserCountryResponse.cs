/*
 * One row with an int IDPais, a string IDUsuarioPais, a Pais string and a DeBaja flag.
 */
namespace PelsaNex.Models
{
    public class GetUserCountryResponse
    {
        public int IDPais {get; set;}
        public string IDUsuarioPais {get; set;}
        public string Pais {get; set;}
        public bool DeBaja {get; set;}
    }
}
