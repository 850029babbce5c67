/*
 * Holds only the IDEmpresa string to look up, null until set.
 */
namespace PelsaNex.Models.Empresa
{
    public class EmpresaGetRequest
    {
        public string IDEmpresa { get; set; }
    }
}
