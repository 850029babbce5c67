/*
 * Holds only the IDPais string, which stays null until set.
 */
namespace PelsaNex.Entities.Pais
{
    public class PaisGetStoredProcedure
    {
        public string IDPais { get; set; }
    }
}
