/*
 * Filters by a single IDPais string, null until set.
 */
namespace PelsaNex.Models.TipoNorma
{
    public class TipoNormaSearchRequest
    {
        public string IDPais { get; set; }
    }
}
