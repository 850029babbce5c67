/*
 * Id, Nombre, Status and Error strings, each null until set; LevelGetResponse wraps this type.
 */
namespace PelsaNex.Models
{
    public class ResponseModel
    {
        public string Id { get; set; }
        public string Nombre { get; set; }
        public string Status { get; set; }
        public string Error { get; set; }
    }
}
