/*
 * Carries IDEmpresa, Empresa and Logo, and here Logo has no default, so it starts null.
 */
using System;

namespace PelsaNex.Entities.Empresa
{
    public class EmpresaPatchStoredProcedure
    {
        public String IDEmpresa { get; set; }
        public String Empresa { get; set; }
        public String Logo { get; set; }
    }
}
