/*
 * Holds only the integer idNormaMatriz, which reads 0 when unset.
 */
namespace PelsaNex.Entities.Normas
{
    public class FindNormaMatrizStoredProcedure
    {
        public int idNormaMatriz { get; set; }
    }
}
