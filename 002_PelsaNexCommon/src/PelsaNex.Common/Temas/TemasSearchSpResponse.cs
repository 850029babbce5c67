/*
 * The PlantasTemasEntity fields minus IDPlanta, plus an Error string; Orden and Eliminado read 0
 * and false when only Error is filled.
 */
namespace PelsaNex.Entities.Temas
{
    public class TemasSearchSpResponse
    {
        public string IDPlantaTema { get; set; }
        public string IDTema { get; set; }
        public string IDPais { get; set; }
        public string IDMatriz { get; set; }
        public string IDTipoMatriz { get; set; }
        public string Tema { get; set; }
        public int Orden { get; set; }
        public bool Eliminado { get; set; }
        public string Error { get; set; }
    }
}
