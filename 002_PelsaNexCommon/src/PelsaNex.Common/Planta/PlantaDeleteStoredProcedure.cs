/*
 * An IDPlanta string and a User string, both null until set.
 */
namespace PelsaNex.Entities.Planta
{
    public class PlantaDeleteStoredProcedure
    {
        public string IDPlanta { get; set; }
        public string User { get; set; }
    }
}
