/*
 * Search input whose IDEmpresa and Empresa filters default to empty strings, with Pagina
 * defaulting to 1 and PaginaResultados to 10.
 */
using System;

namespace PelsaNex.Entities.Empresa
{
    public class EmpresaSearchStoredProcedure
    {
        public String User { get; set; }
        public String IDEmpresa { get; set; } = string.Empty;
        public String Empresa { get; set; } = string.Empty;
        public Int32 Pagina { get; set; } = 1;
        public Int32 PaginaResultados { get; set; } = 10;
    }
}
