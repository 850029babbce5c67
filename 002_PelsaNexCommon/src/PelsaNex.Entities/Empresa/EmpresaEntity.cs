/*
 * Holds the identifiers, name and Logo for one Empresa record.
 */
using System;

namespace PelsaNex.Entities.Empresa
{
    public class EmpresaEntity
    {
        public String IDEmpresa { get; set; }
        public String Empresa { get; set; }
        public String IDUsuarioPais { get; set; }
        /// <summary>
        /// Starts as an empty string, so an unset Logo reads as empty rather than null.
        /// </summary>
        public String Logo { get; set; } = string.Empty;
    }
}
