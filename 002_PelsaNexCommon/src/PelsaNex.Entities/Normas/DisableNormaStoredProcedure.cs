/*
 * Holds a lower-case userId string and an integer idNormaMatriz.
 */
namespace PelsaNex.Entities.Normas
{
    public class DisableNormaStoredProcedure
    {
        public string userId { get; set; }
        public int idNormaMatriz { get; set; }
    }
}
