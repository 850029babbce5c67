/*
 * Search input that joins the Matriz filters with paging values, where unset integer filters read
 * 0 and unset string filters read null.
 */
using System;

namespace PelsaNex.Entities.Matriz
{
    public class MatrizSearchStoredProcedure
    {
        public Int32 IDMatriz { get; set; }
        public Int32 IDPlanta { get; set; }
        public Int32 IDTipoMatriz { get; set; }
        public String FechaInicio { get; set; }
        public String FechaCierre { get; set; }
        public String User { get; set; }
        /// <summary>
        /// Pagina defaults to 1 and PaginaResultados to 10, the same as the other search inputs.
        /// </summary>
        public Int32 Pagina { get; set; } = 1;
        public Int32 PaginaResultados { get; set; } = 10;
    }
}
