/*
 * Has the same shape as the delete input: an IDEmpresa and a User, both strings.
 */
using System;

namespace PelsaNex.Entities.Empresa
{
    public class EmpresaGetStoredProcedure
    {
        public String IDEmpresa { get; set; }
        public String User { get; set; }
    }
}
