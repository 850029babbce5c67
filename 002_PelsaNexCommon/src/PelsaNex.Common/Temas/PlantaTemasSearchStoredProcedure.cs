/*
 * Matches PlantaTemasSearchRequest field for field, with Eliminado left without a default and
 * paging at page 1 with 10 results.
 */
namespace PelsaNex.Entities.Temas
{
    public class PlantaTemasSearchStoredProcedure
    {
        public string IDPlanta { get; set; }
        public string IDTipoMatriz { get; set; }
        public string IDMatriz { get; set; }
        public int Eliminado { get; set; }
        public int Pagina { get; set; } = 1;
        public int PaginaResultados { get; set; } = 10;
    }
}
