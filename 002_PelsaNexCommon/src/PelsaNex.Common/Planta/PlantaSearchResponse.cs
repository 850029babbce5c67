/*
 * One page of PlantaEntity rows with its page number, page size and total page count, plus the
 * search request echoed back; Data and Request start non-null.
 */
using System.Collections.Generic;

using PelsaNex.Entities.Planta;

namespace PelsaNex.Models.Planta
{
    public class PlantaSearchResponse
    {
        public int Pagina { get; set; }

        public int PaginaResultados { get; set; }

        /// <summary>
        /// PaginasTotal has no default, so it reads 0 until it is set.
        /// </summary>
        public int PaginasTotal { get; set; }

        public List<PlantaEntity> Data { get; set; } = new List<PlantaEntity>();

        public PlantaSearchRequest Request { get; set; } = new PlantaSearchRequest();
    }
}
