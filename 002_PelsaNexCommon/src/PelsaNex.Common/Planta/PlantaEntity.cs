/*
 * One row of four strings, IDPlanta and IDEmpresa among them, each null until set.
 */
namespace PelsaNex.Entities.Planta
{
    public class PlantaEntity
    {
        public string IDPlanta { get; set; }
        public string IDEmpresa { get; set; }
        public string Planta { get; set; }
        public string Direccion { get; set; }
    }
}
