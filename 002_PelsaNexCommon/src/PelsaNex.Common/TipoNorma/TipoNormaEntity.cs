/*
 * One row of three strings: IDTipoNorma, IDPais and TipoNorma.
 */
namespace PelsaNex.Entities.TipoNorma
{
    public class TipoNormaEntity
    {
        public string IDTipoNorma { get; set; }
        public string IDPais { get; set; }
        public string TipoNorma { get; set; }
    }
}
