/*
 * One page of NormaBase rows with page size, page number, page total and total result count; Data
 * stays null until it is assigned.
 */
using System.Collections.Generic;

using PelsaNex.Entities.Normas;

namespace PelsaNex.Models
{
    public class NormasResponseModel
    {
        public int PageSize { get; set; }
        public int Page { get; set; }
        public int PageTotal { get; set; }
        public int TotalResults { get; set; }
        public List<NormaBase> Data { get; set; }
    }
}
