/*
 * Adds extension methods that write an exception's message, optionally preceded by a caller
 * message, to Serilog's static logger at Information level.
 */
using System;
using Serilog;

namespace PelsaNex.Extensiones
{
    public static class ExtensionExeption
    {
        public static void toLog(
            this Exception ex)
        {
            Log.Information(ex.Message);
        }

        public static void toLog(
            this Exception ex,
            string message)
        {            
            Log.Information(message);
            Log.Information(ex.Message);
        }
    }
}
