/*
 * IDPlanta and IDTipoMatriz strings, with FechaInicio and FechaCierre as DateTime values that are
 * DateTime.MinValue when unset.
 */
using System;

namespace PelsaNex.Models.Matriz
{
    public class MatrizPatchRequest
    {
        public String IDPlanta { get; set; }
        public String IDTipoMatriz { get; set; }
        public DateTime FechaInicio { get; set; }
        public DateTime FechaCierre { get; set; }
    }
}
