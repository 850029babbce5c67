/*
 * Input made of an integer IDMatriz and a User string.
 */
using System;

namespace PelsaNex.Entities.Matriz
{
    public class MatriDeleteStoredProcedure
    {
        public Int32 IDMatriz { get; set; }
        public String User { get; set; }
    }
}
