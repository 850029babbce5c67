/*
 * Pairs one EmpresaEntity in Data with the request it answers; Request starts as an empty
 * EmpresaGetRequest and Data as null.
 */
using PelsaNex.Entities.Empresa;

namespace PelsaNex.Models.Empresa
{
    public class EmpresaGetResponse
    {
        public EmpresaGetRequest Request { get; set; } = new EmpresaGetRequest();

        public EmpresaEntity Data { get; set; }
    }
}
