/*
 * The same two strings as PlantaDeleteStoredProcedure: IDPlanta and User.
 */
namespace PelsaNex.Entities.Planta
{
    public class PlantaGetStoredProcedure
    {
        public string IDPlanta { get; set; }
        public string User { get; set; }
    }
}
