/*
 * An int Success, 0 until set, paired with an Error string.
 */
namespace PelsaNex.Entities.PlantaTemas
{
    public class TemasPostSpResponse
    {
        public int Success { get; set; }
        public string Error { get; set; }
    }
}
