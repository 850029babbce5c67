/*
 * Paging counts with rows and request typed dynamic, so any shape fits; Data has no default and
 * stays null until it is assigned.
 */
using System.Collections.Generic;

namespace PelsaNex.Models
{
    public class GenericSearchResponse
    {
        public int Pagina { get; set; }
        
        public int PaginaResultados { get; set; }
        
        public int PaginasTotal { get; set; }
        
        public List<dynamic> Data { get; set; }
        
        public dynamic Request { get; set; }
    }
}
