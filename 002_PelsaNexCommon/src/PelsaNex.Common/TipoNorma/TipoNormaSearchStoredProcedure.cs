/*
 * Holds the same single IDPais string as TipoNormaSearchRequest.
 */
namespace PelsaNex.Entities.TipoNorma
{
    public class TipoNormaSearchStoredProcedure
    {
        public string IDPais { get; set; }
    }
}
