/*
 * Search filters with paging: the three id filters default to empty strings, and paging starts at
 * page 1 with 10 results.
 */
using System;

namespace PelsaNex.Models.Matriz
{
    public class MatrizSearchRequest
    {
        public String IDMatriz { get; set; } = "";
        public String IDPlanta { get; set; } = "";
        public String IDTipoMatriz { get; set; } = "";
        /// <summary>
        /// Both dates are strings with no default, so they stay null when omitted, unlike the id
        /// filters above.
        /// </summary>
        public string FechaInicio { get; set; }
        public string FechaCierre { get; set; }
        public int Pagina { get; set; } = 1;
        public int PaginaResultados { get; set; } = 10;
        
    }
}
