/*
 * An int Total, 0 until set, with an Error string beside it.
 */
namespace PelsaNex.Entities
{
    public class PaginationCount
    {
        public int Total { get; set; }
        public string Error{ get; set; }
    }
}
