/*
 * Recovers an int id from a string that may be encrypted or plain, and returns null when no
 * integer comes out.
 */
using PelsaNex.Services;
using System;
using System.Web;

namespace PelsaNex.Helpers
{
    public static class CastHelper
    {
        public static int? GetIdFromString(string buffer)
        {
            try
            {
                // If decryption throws, buffer keeps its original text and is parsed as it is.
                buffer = EncryptService.DecryptText(buffer);
            }
            catch (Exception) { }
            try
            {
                return int.Parse(buffer);
            }
            catch (Exception)
            {
                // Null or non-numeric text ends here.
                return null;
            }
        }
    }
}
