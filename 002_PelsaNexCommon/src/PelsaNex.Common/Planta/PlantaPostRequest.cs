/*
 * IDEmpresa, Planta and Direccion strings, each null until set.
 */
namespace PelsaNex.Models.Planta
{
    public class PlantaPostRequest
    {
        public string IDEmpresa { get; set; }
        public string Planta { get; set; }
        public string Direccion { get; set; }
    }
}
