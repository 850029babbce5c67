/*
 * Pairs a Fecha string with an int Usos that is 0 until set.
 */
namespace PelsaNex.Models
{
    public class UserCount
    {
        public string Fecha { get; set; }
        public int Usos { get; set; }
    }
}
