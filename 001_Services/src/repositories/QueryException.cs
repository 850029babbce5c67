/*
 * Exception type for query failures, with a parameterless constructor and one that takes a
 * message.
 */
using System;

namespace PelsaNex.Repositories
{
    public class QueryException : Exception
    {
        public QueryException()
        {
        }

        public QueryException(string message) : base(message)
        {
        }
    }
}
