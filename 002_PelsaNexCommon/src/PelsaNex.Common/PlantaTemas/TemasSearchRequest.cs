/*
 * Filters by IDPais, IDTipoMatriz and Tema text, with Eliminado 0, page 1 and 10 results per page
 * as defaults.
 */
namespace PelsaNex.Models.PlantaTemas
{
    public class TemasSearchRequest
    {
        public string IDPais { get; set; }
        public string IDTipoMatriz { get; set; }
        public string Tema { get; set; }
        public int Eliminado { get; set; } = 0;
        public int Pagina { get; set; } = 1;
        public int PaginaResultados { get; set; } = 10;
    }
}
