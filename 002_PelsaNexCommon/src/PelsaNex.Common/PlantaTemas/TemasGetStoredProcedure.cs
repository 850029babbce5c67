/*
 * An int IDPlantaTema, 0 when unset, with a User string.
 */
namespace PelsaNex.Entities.PlantaTemas
{
    public class TemasGetStoredProcedure
    {
        public int IDPlantaTema { get; set; }
        public string User { get; set; }
    }
}
