/*
 * Holds only an Error string, which is null until set.
 */
using System;

namespace PelsaNex.Entities.Matriz
{
    public class MatrizDeleteSpResponse
    {
        public String Error { get; set; }
    }
}
