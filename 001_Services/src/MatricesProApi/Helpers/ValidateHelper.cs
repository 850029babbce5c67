using System;
using System.Collections.Generic;

namespace PelsaNex.Helpers
{
    public static class ValidateHelper
    {
        /// <summary>
        /// Sanatiza un campo de entrada si este nevesita serlo
        /// </summary>
        /// <param name="buffer">Campo de entrada</param>
        /// <param name="original">Valor si no se puede realizar la sanatización (usualmente entrada original)</param>
        /// <returns>Campo de entrada sanatizado</returns>
        public static string SanatizeInputString(string buffer, string original)
        {
            if (buffer == null)
                return original;

            // Empty input returns original, and input of only spaces returns an empty string. Only
            // spaces are trimmed, not tabs: "  ab " becomes "ab".
            if (buffer.Length > 0)
            {
                buffer = buffer.TrimEnd(' ').TrimStart(' ');
                if (buffer.Length == 0)
                    return string.Empty;
            }
            else
                return original;

            return buffer;
        }

        public static bool IsParamEmpty(
            dynamic value,
            ref Dictionary<string, string> errors,
            string paramName = "Undefined")
        {
            // Null or a zero-length array counts as empty. Add throws if errors already holds
            // paramName.
            if (value == null || (
                    value is System.Array
                    && value.Length == 0))
            {
                errors.Add(paramName, MessageHelper.ERROR_EMPTY_FIELD);
                return true;
            }

            // Only a zero-length string counts as empty, so "  " passes.
            if (value.GetType() == typeof(string) && value.Length == 0)
            {
                errors.Add(paramName, MessageHelper.ERROR_EMPTY_FIELD);
                return true;
            }

            return false;
        }
    }
}
