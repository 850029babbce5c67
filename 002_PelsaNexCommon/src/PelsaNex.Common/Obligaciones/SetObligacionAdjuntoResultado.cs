/*
 * An Error string with an Int32 Result, which reads 0 until set.
 */
using System;

namespace PelsaNex.Entities.Obligaciones
{
    public class SetObligacionAdjuntoResultado
    {
        public string Error { get; set; }
        public Int32 Result { get; set; }
    }
}
