/*
 * Update input whose two dates are strings rather than the DateTime of the patch response, so this
 * class does no date parsing or checking.
 */
using System;

namespace PelsaNex.Entities.Matriz
{
    public class MatrizPatchStoredProcedure
    {

        public Int32 IDMatriz { get; set; }
        public Int32 IDPlanta { get; set; }
        public Int32 IDTipoMatriz { get; set; }
        public String FechaInicio { get; set; }
        public String FechaCierre { get; set; }
        public String User { get; set; }
    }
}
