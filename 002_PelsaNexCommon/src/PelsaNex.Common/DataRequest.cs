/*
 * Carries Uuid, NombrePais, NombreLevel2, NombreLevel3 and Date as strings with no defaults, so
 * each is null until set.
 */
namespace PelsaNex.Models
{
    public class DataRequest
    {
        public string Uuid { get; set; }
        public string NombrePais { get; set; }
        public string NombreLevel2 { get; set; }
        public string NombreLevel3 { get; set; }
        public string Date { get; set; }
    }
}
