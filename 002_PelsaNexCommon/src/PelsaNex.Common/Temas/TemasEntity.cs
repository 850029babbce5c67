/*
 * One row of string ids, a Tema label, an int Orden and a bool Eliminado, without the
 * IDPlantaTema, IDPlanta and IDMatriz fields of PlantasTemasEntity.
 */
namespace PelsaNex.Entities.Temas
{
    public class TemasEntity
    {
        public string IDTema { get; set; }
        public string IDPais { get; set; }
        public string IDTipoMatriz { get; set; }
        public string Tema { get; set; }
        public int Orden { get; set; }
        public bool Eliminado { get; set; }
    }
}
