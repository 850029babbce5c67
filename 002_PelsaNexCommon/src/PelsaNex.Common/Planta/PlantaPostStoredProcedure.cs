/*
 * The three PlantaPostRequest fields plus a User string, all null until set.
 */
namespace PelsaNex.Entities.Planta
{
    public class PlantaPostStoredProcedure
    {
        public string IDEmpresa { get; set; }
        public string Planta { get; set; }
        public string Direccion { get; set; }
        public string User { get; set; }
    }
}
