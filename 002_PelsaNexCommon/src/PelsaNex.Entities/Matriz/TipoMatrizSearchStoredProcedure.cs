/*
 * Holds only Pagina and PaginaResultados, which default to 1 and 10.
 */
using System;

namespace PelsaNex.Entities.Matriz
{
    public class TipoMatrizSearchStoredProcedure
    {
        public Int32 Pagina { get; set; } = 1;
        public Int32 PaginaResultados { get; set; } = 10;
    }
}
