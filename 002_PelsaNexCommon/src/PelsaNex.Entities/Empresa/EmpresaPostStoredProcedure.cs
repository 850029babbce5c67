/*
 * Carries Empresa, User and Logo, with Logo defaulting to an empty string.
 */
using System;

namespace PelsaNex.Entities.Empresa
{
    public class EmpresaPostStoredProcedure
    {
        public String Empresa { get; set; }
        public String User { get; set; }
        public String Logo { get; set; } = string.Empty;
    }
}
