/*
 * Holds a type ID and name as strings plus the integers Orden and ValorVisualizacion, both 0 when
 * unset.
 */
using System;

namespace PelsaNex.Entities.Matriz
{
    public class TipoMatrizEntity
    {
        public String IDTipo { get; set; }
        public String TipoMatriz { get; set; }
        public Int32 Orden { get; set; }
        public Int32 ValorVisualizacion { get; set; }
    }
}
