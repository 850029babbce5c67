/*
 * Carries an integer IDMatriz plus the User string.
 */
using System;

namespace PelsaNex.Entities.Matriz
{
    public class MatrizGetStoredProcedure
    {
        public Int32 IDMatriz { get; set; }
        public String User { get; set; }
    }
}
