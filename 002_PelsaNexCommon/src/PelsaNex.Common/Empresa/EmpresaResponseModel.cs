/*
 * One page of EmpresaEntity rows with its page number, page size and total page count, plus the
 * request model echoed back; Data and Request start non-null.
 */
using System.Collections.Generic;

using PelsaNex.Entities.Empresa;

namespace PelsaNex.Models.Empresa
{
    public class EmpresaResponseModel
    {
        public int Pagina { get; set; }

        public int PaginaResultados { get; set; }

        /// <summary>
        /// PaginasTotal has no default, so a fresh instance reports 0 pages until it is set.
        /// </summary>
        public int PaginasTotal { get; set; }

        public List<EmpresaEntity> Data { get; set; } = new List<EmpresaEntity>();

        public EmpresaRequestModel Request { get; set; } = new EmpresaRequestModel();
    }
}
