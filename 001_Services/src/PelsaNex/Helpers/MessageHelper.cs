/*
 * Holds the user-facing error texts as public static strings. Those with {0}, {1} or {2}
 * placeholders need their values filled in with string.Format before use. Because the fields are
 * not readonly, any code can reassign them for the whole process.
 */
using System.Linq;

namespace PelsaNex.Helpers
{
    public static class MessageHelper
    {
        public static string ERROR_EMPTY_FIELD = "No value has been detected after deletion of invalid characters.";
        public static string ERROR_FOUND_IN_FIELDS = "Invalid values has been found in the body.";
        public static string ERROR_AUTH_FAILED = "Authentication failed";
        public static string ERROR_NO_BODY = "No body has been sent.";
        public static string ERROR_CREATE_RESOURCE = "Unable to create the resource";
        /// <summary>
        /// {0} takes the resource name and {1} its id; the update and delete messages below use the
        /// same order.
        /// </summary>
        public static string ERROR_FIND_RESOURCE = "Unable to find the resource {0} with id {1}";
        public static string ERROR_UPDATE_RESOURCE = "Unable to update the resource {0} with id {1}";
        public static string ERROR_DELETE_RESOURCE = "Unable to delete the resource {0} with id {1}";
        public static string ERROR_SET_ALCANCE_MUNICIPIO_COUNTRY = "The 'planta' and 'municipio' are from different countries";
        public static string ERROR_SET_ALCANCE_MUNICIPIO_ALREADY_SET = "'Alcance' already set, try to use PATCH instead";
        public static string ERROR_INVALID_ID = "Invalid id detected";
        public static string ERROR_MATRIZ_ALREADY_EXISTS = "This 'matriz' already exists";
        public static string ERROR_COUNTRY_LEVEL4_DISABLED = "This country has level 4 disabled";
        public static string ERROR_PLAN_LIMIT_REACHED = "Your plan has reached its limit";
        public static string ERROR_LOADING_PLAN_STATUS = "Unable to check your plan status, try again later";
        /// <summary>
        /// The bracketed {0} carries extra detail after the fixed text; the import message below
        /// uses the same layout.
        /// </summary>
        public static string INTERNAL_SERVER_ERROR = "Internal server error. [{0}]";
        public static string ERROR_IMPORT_NORMAS = "Import failed. Try again or contact customer service. [{0}]";
        public static string ERROR_DISABLE_NORMA = "Unable to delete 'norma', 'NormaMatriz':{0}";
        /// <summary>
        /// Takes two values, {0} and {1}; the update message below takes a third, {2}, for the
        /// error text.
        /// </summary>
        public static string ERROR_DISABLE_OBLIGACION = "Unable to delete 'obligacion': 'NormaMatriz':{0}, 'Obligacion':{1}";
        public static string ERROR_UPDATE_OBLIGACION = "Unable to update 'obligacion': 'NormaMatriz': {0}, 'Olbigacion':{1}, Error: {2}";
    }
}
