/*
 * Matriz record with string IDs, two DateTime bounds and an integer TemasActivos.
 */
using System;

namespace PelsaNex.Entities.Matriz
{
    public class MatrizEntity
    {
        public String IDMatriz { get; set; }
        public String IDPlanta { get; set; }
        public String IDTipoMatriz { get; set; }
        /// <summary>
        /// These dates are non-nullable DateTime, so an unset date reads as DateTime.MinValue.
        /// </summary>
        public DateTime FechaInicio { get; set; }
        public DateTime FechaCierre { get; set; }
        public int TemasActivos { get; set; }
    }
}
