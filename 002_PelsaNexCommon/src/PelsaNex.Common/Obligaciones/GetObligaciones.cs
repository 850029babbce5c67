/*
 * Four shapes around the same Obligaciones fields: a two-key lookup, a paged response listing
 * rows, a row that also carries a Total count, and the plain row. All of them sit in the
 * Entities.Obligaciones namespace, and none sets a default.
 */
using System;
using System.Collections.Generic;

namespace PelsaNex.Entities.Obligaciones
{
    /// <summary>
    /// Selects one item by IDObligacion together with IDNormaMatriz, both strings.
    /// </summary>
    public class GetOblByIdRequest
    {
        public String IDObligacion { get; set; }
        public String IDNormaMatriz { get; set; }
    }

    /// <summary>
    /// Paging counts plus the Obligaciones rows of one page; Data stays null until it is assigned,
    /// and the counts read 0 until set.
    /// </summary>
    public class GetObligacionesControllerResponse
    {
        public int Page { get; set; }
        public int PageSize { get; set; }
        public int PageTotal { get; set; }
        public int TotalResults { get; set; }
        public List<Obligaciones> Data { get; set; }
    }

    /// <summary>
    /// Has the same fields as Obligaciones, one for one in name and type, plus an int Total.
    /// </summary>
    public class GetObligacionesSpResponse
    {
        public string IDObligacion { get; set; }
        public string IDNormaMatriz { get; set; }
        public string IDNormaBase { get; set; }
        public string Obligacion { get; set; }
        public string IDTipoOb { get; set; }
        public string Verificaciones { get; set; }
        public string Observaciones { get; set; }
        public string FechaBaja { get; set; }
        public bool DeBaja { get; set; }
        public bool Archivo { get; set; }
        public int Total { get; set; }
    }

    /// <summary>
    /// The row shape without Total; FechaBaja is a string, while DeBaja and Archivo are bools that
    /// read false until set.
    /// </summary>
    public class Obligaciones
    {
        public string IDObligacion { get; set; }
        public string IDNormaMatriz { get; set; }
        public string IDNormaBase { get; set; }
        public string Obligacion { get; set; }
        public string IDTipoOb { get; set; }
        public string Verificaciones { get; set; }
        public string Observaciones { get; set; }
        public string FechaBaja { get; set; }
        public bool DeBaja { get; set; }
        public bool Archivo { get; set; }
    }
}
