/*
 * Planta and Direccion strings only, with no id field in the body.
 */
namespace PelsaNex.Models.Planta
{
    public class PlantaPatchRequest
    {
        public string Planta { get; set; }
        public string Direccion { get; set; }
    }
}
