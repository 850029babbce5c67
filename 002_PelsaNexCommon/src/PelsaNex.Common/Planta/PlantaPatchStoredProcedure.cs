/*
 * IDPlanta is an int here, while PlantaEntity holds it as a string.
 */
namespace PelsaNex.Entities.Planta
{
    public class PlantaPatchStoredProcedure
    {
        public int IDPlanta { get; set; }
        public string Planta { get; set; }
        public string Direccion { get; set; }
        public string User { get; set; }
    }
}
