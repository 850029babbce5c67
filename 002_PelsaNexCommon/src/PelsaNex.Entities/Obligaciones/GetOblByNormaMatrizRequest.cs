/*
 * Holds four non-nullable integers, each 0 unless set, declared in the NormaMatriz namespace.
 */
namespace PelsaNex.Entities.NormaMatriz
{
    public class GetOblByNormaMatrizRequest
    {
        public int IDNormaMatriz { get; set; }
        public int Eliminado { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
    }
}
