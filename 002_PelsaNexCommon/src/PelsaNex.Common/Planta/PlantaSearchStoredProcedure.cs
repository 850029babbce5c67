/*
 * The PlantaSearchRequest filters and paging defaults plus a User string, which alone has no
 * default and stays null until set.
 */
namespace PelsaNex.Entities.Planta
{
    public class PlantaSearchStoredProcedure
    {
        public string IDPlanta { get; set; } = string.Empty;
        public string IDEmpresa { get; set; } = string.Empty;
        public string Planta { get; set; } = string.Empty;
        public string Direccion { get; set; } = string.Empty;
        public string User { get; set; }
        public int Pagina { get; set; } = 1;
        public int PaginaResultados { get; set; } = 10;
    }
}
