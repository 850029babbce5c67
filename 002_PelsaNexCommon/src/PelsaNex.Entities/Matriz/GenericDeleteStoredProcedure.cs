/*
 * Holds an integer Status and an Error string, which default to 0 and null.
 */
using System;

namespace PelsaNex.Entities.Matriz
{
    public class GenericDeleteStoredProcedure
    {
        public Int32 Status { get; set; }
        public String Error { get; set; }
    }
}
