/*
 * One page of EmpresaEntity rows with its page number, page size and total page count, plus the
 * search request echoed back; Data and Request start non-null.
 */
using System.Collections.Generic;

using PelsaNex.Entities.Empresa;

namespace PelsaNex.Models.Empresa
{
    public class EmpresaSearchResponse
    {
        public int Pagina { get; set; }

        public int PaginaResultados { get; set; }

        /// <summary>
        /// PaginasTotal has no default, so it reads 0 until it is set.
        /// </summary>
        public int PaginasTotal { get; set; }

        public List<EmpresaEntity> Data { get; set; } = new List<EmpresaEntity>();

        public EmpresaSearchRequest Request { get; set; } = new EmpresaSearchRequest();
    }
}
