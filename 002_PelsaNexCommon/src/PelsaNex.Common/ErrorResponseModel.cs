/*
 * An error Message plus a string-to-string map of named errors; Errors starts as an empty
 * dictionary, while Message stays null until set.
 */
using System.Collections.Generic;

namespace PelsaNex.Models
{
    public class ErrorResponseModel
    {
        public string Message { get; set; }

        public Dictionary<string, string> Errors { get; set; } = new Dictionary<string, string>();
    }
}
