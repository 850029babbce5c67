/*
 * Five nullable int location ids, each null until set, so an unset id is distinguishable from an
 * explicit 0.
 */
namespace PelsaNex.Models
{
    public class GetOrganismoSpRequest
    {
        public int? IDAlcance { get; set; }
        public int? IDPais { get; set; }
        public int? IDRegion { get; set; }
        public int? IDProvincia { get; set; }
        public int? IDMunicipio { get; set; }
    }
}
