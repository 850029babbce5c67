using System;

namespace PelsaNex.Entities.Matriz
{
    /// <summary>
    /// Has Int32 IDs and an Error string, while MatrizEntity holds the same IDs as strings, so
    /// copying between them needs a conversion.
    /// </summary>
    public class MatrizGetSpResponse
    {
        public Int32 IDMatriz { get; set; }
        public Int32 IDPlanta { get; set; }
        public Int32 IDTipoMatriz { get; set; }
        public DateTime FechaInicio { get; set; }
        public DateTime FechaCierre { get; set; }
        public String Error { get; set; }
    }
}
