/*
 * Pairs a Country string with IDUsuarioPais, and both start null.
 */
namespace PelsaNex.Entities.Country
{
    public class ActiveCountryEntity
    {
        public string Country { get; set; }
        public string IDUsuarioPais { get; set; }
    }
}
