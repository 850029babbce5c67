/*
 * Carries an IDEmpresa and a User string, both null until assigned.
 */
using System;

namespace PelsaNex.Entities.Empresa
{
    public class EmpresaDeleteStoredProcedure
    {
        public String IDEmpresa { get; set; }
        public String User { get; set; }
    }
}
