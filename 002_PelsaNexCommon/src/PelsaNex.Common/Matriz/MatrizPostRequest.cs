/*
 * Carries IDPlanta, IDTipoMatriz and IDPais, with FechaInicio and FechaCierre held as plain
 * strings rather than the DateTime used in MatrizPatchRequest.
 */
using System;

namespace PelsaNex.Models.Matriz
{
    public class MatrizPostRequest
    {
        public String IDPlanta { get; set; }
        public String IDTipoMatriz { get; set; }
        public string IDPais { get; set; }
        public string FechaInicio { get; set; }
        public string FechaCierre { get; set; }
    }
}
