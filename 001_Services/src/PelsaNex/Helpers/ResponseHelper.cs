/*
 * Builds HttpResponseMessage objects with UTF-8 string content and returns them typed as object.
 * Errors carry a JSON-serialized ErrorResponseModel; successes carry a message.
 */
using PelsaNex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;

namespace PelsaNex.Helpers
{
    public class ResponseHelper
    {
        /// <summary>
        /// The status defaults to 404 NotFound, so callers that want another code must pass it.
        /// </summary>
        public static object error(string message, Dictionary<string, string> errors = null, HttpStatusCode statusCode = HttpStatusCode.NotFound)
        {
            ErrorResponseModel response;
            // Errors is assigned only when a dictionary is given; otherwise it keeps the model's
            // default.
            if (errors == null)
            {
                response = new ErrorResponseModel()
                {
                    Message = message
                };

            }
            else
            {
                response = new ErrorResponseModel()
                {
                    Message = message,
                    Errors = errors
                };
            }

            return new HttpResponseMessage
            {
                Content = new StringContent(JsonConvert.SerializeObject(response), Encoding.UTF8, "application/json"),
                StatusCode = statusCode
            };
        }

        public static object success(string message, HttpStatusCode statusCode = HttpStatusCode.OK, string mediaType = "application/json")
        {
            return new HttpResponseMessage
            {
                Content = new StringContent(mediaType.Equals("application/json") ? JsonConvert.SerializeObject(message) : message, Encoding.UTF8, mediaType),
                StatusCode = statusCode
            };
        }
    }
}
