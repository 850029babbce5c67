/*
 * Pairs an IDTema string with an IDNormaBase string, both null until set.
 */
namespace PelsaNex.Models.Normas
{
    public class NormasPostRequestModel
    {
        public string IDTema { get; set; }
        public string IDNormaBase { get; set; }
    }
}
