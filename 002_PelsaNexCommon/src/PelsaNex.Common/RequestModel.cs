/*
 * Pais and Level2 to Level4 strings with an Email, plus paging that starts at page 1 with 10
 * results per page.
 */
namespace PelsaNex.Models
{
    public class RequestModel
    {
        public string Pais { get; set; }
        public string Level2 { get; set; }
        public string Level3 { get; set; }
        public string Level4 { get; set; }
        public string Email { get; set; }
        public int Pagina { get; set; } = 1;
        public int PaginaResultados { get; set; } = 10;
    }
}
