/*
 * Wraps a single PlantaEntity in Data, which stays null until it is assigned.
 */
using PelsaNex.Entities.Planta;

namespace PelsaNex.Models.Planta
{
    public class PlantaGetResponse
    {
        public PlantaEntity Data { get; set; }
    }
}
