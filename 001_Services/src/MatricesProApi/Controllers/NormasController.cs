/*
 * Exposes HTTP endpoints for a matrix's normas and their obligaciones: listing normas (plain or
 * grouped), importing a norma base into a matrix, disabling normas and obligaciones, patching an
 * obligacion, and reading, uploading and removing PDF attachments. Each action first calls auth
 * and uses the token's Subject as the caller's identity for NormasService. The service does the
 * data work and reports failure by returning an error-type value, which the actions turn into a
 * 400 or 500 through ResponseHelper. Attachment files live on disk under configured folders, and
 * the three static path helpers at the end build every location, so upload, download and delete
 * resolve the same file.
 */
using PelsaNex.Controllers.ControllerBase;
using PelsaNex.Helpers;
using PelsaNex.Models.Normas;
using PelsaNex.Models.Obligaciones;
using PelsaNex.Services;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Configuration;
using System.Net.Http.Formatting;

namespace PelsaNex.Controllers
{
    /// <summary>
    /// Cross-origin requests from any origin, with any header and any method, are accepted for
    /// every action in this controller.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class NormasController : ApiControllerBase
    {
        public static readonly string CONTROLLER_NAME               = "normas";

        /// <summary>
        /// Returns the normas of a matrix in groups; the query string is bound into the request
        /// model by [FromUri].
        /// </summary>
        [HttpGet]
        [Route("api/matrices/{idMatriz}/normas/grupos")]
        public dynamic GetGroups(string idMatriz, [FromUri] NormasGetRequestModel request)
        {
            try {
                var token = auth();
                if (token == null) {
                    return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
                }
        
                // The service returns either the data or a NormasGetErrors value, so the result is
                // inspected by runtime type rather than caught as an exception.
                var getRes = NormasService.GetGruposNormas(idMatriz, request, token.Subject);
                // GetType requires a non-null result; a null from the service would throw here and
                // end up in the catch below as a 500.
                if (getRes.GetType() == typeof(NormasGetErrors)) {
                    return ResponseHelper.error(String.Format(MessageHelper.INTERNAL_SERVER_ERROR, getRes), null, HttpStatusCode.InternalServerError);
                }
                return getRes;
            } catch (Exception) {
                // Any exception, including one thrown by auth or the service, becomes a generic
                // 500 with no detail in the message.
                return ResponseHelper.error(MessageHelper.INTERNAL_SERVER_ERROR, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Same flow as GetGroups, but calls GetNormas for the ungrouped list.
        /// </summary>
        [HttpGet]
        [Route("api/matrices/{idMatriz}/normas")]
        public dynamic Get(string idMatriz, [FromUri] NormasGetRequestModel request)
        {
            try {
                var token = auth();
                if (token == null) {
                    return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
                }
        
                var getRes = NormasService.GetNormas(idMatriz, request, token.Subject);
                if (getRes.GetType() == typeof(NormasGetErrors)) {
                    return ResponseHelper.error(String.Format(MessageHelper.INTERNAL_SERVER_ERROR, getRes), null, HttpStatusCode.InternalServerError);
                }
                return getRes;
            } catch (Exception) {
                return ResponseHelper.error(MessageHelper.INTERNAL_SERVER_ERROR, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Imports a norma base into the matrix under a tema, taken from the JSON body. This action
        /// has no try/catch, so exceptions from auth or the service reach Web API's own error
        /// handling.
        /// </summary>
        [HttpPost]
        [Route("api/matrices/{idMatriz}/normas")]
        public dynamic Post(string idMatriz, [FromBody] NormasPostRequestModel request)
        {
            var token = auth();
            if (token == null) {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }
            // A missing or unparseable body binds to null, so this check must come before
            // request's properties are read below.
            if (request == null) {
                return ResponseHelper.error(MessageHelper.ERROR_NO_BODY, null, HttpStatusCode.BadRequest);
            }
            var importRes = NormasService.ImportNormas(token.Subject, idMatriz, request.IDNormaBase, request.IDTema);
            // An import error value is reported as a 400, with the error value passed as the
            // format argument of the message.
            if (importRes is NormasImportErrors) {
                return ResponseHelper.error(String.Format(MessageHelper.ERROR_IMPORT_NORMAS, importRes), null, HttpStatusCode.BadRequest);
            }
            // Success is signalled by the value 1; any other non-error result is treated as a
            // server failure, for example 0 gives a 500.
            return (importRes == 1) ? ResponseHelper.success("OK", HttpStatusCode.OK) : ResponseHelper.error(MessageHelper.INTERNAL_SERVER_ERROR, null, HttpStatusCode.InternalServerError);
        }

        /// <summary>
        /// Lists the obligaciones attached to one norma-matriz link, filtered by the query-string
        /// model.
        /// </summary>
        [HttpGet]
        [Route("api/norma-matriz/{idNormaMatriz}/obligaciones")]
        public dynamic GetObligacionesByNormaMatriz(string idNormaMatriz, [FromUri] ObligacionesGetRequestModel request)
        {
            try {
                var token = auth();
                if (token == null) {
                    return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
                }
        
                // Errors come back as NormasGetErrors here as well, so the same type check as in
                // the list actions applies.
                var getRes = NormasService.GetObligacionesByNormaMatriz(idNormaMatriz, request, token.Subject);
                if (getRes.GetType() == typeof(NormasGetErrors)) {
                    return ResponseHelper.error(String.Format(MessageHelper.INTERNAL_SERVER_ERROR, getRes), null, HttpStatusCode.InternalServerError);
                }
                return getRes;
            } catch (Exception) {
                return ResponseHelper.error(MessageHelper.INTERNAL_SERVER_ERROR, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Disabling is done through DELETE; the service receives the caller's Subject along with
        /// the id.
        /// </summary>
        [HttpDelete]
        [Route("api/norma-matriz/{idNormaMatriz}")]
        public dynamic DisableNorma(string idNormaMatriz)
        {
            var token = auth();
            if (token == null) {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            var disableRes = NormasService.DisableNorma(token.Subject, idNormaMatriz);
            if (disableRes is NormasDisableErrors) {
                // The message is formatted with the id from the route, not with the error value.
                return ResponseHelper.error(String.Format(MessageHelper.ERROR_DISABLE_NORMA, idNormaMatriz), null, HttpStatusCode.BadRequest);
            }
            // Only a boolean true counts as success; false or any other non-error value gives a
            // 500.
            return (disableRes == true) ? ResponseHelper.success("OK", HttpStatusCode.OK) : ResponseHelper.error(MessageHelper.INTERNAL_SERVER_ERROR, null, HttpStatusCode.InternalServerError);
        }

        /// <summary>
        /// Disables a single obligacion within a norma-matriz; both route ids are passed to the
        /// service together with the caller's Subject.
        /// </summary>
        [HttpDelete]
        [Route("api/norma-matriz/{idNormaMatriz}/obligaciones/{idObligacion}")]
        public dynamic DisableObligacion(string idNormaMatriz, string idObligacion)
        {
            var token = auth();
            if (token == null) {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            var disableRes = NormasService.DisableObligacion(token.Subject, idNormaMatriz, idObligacion);
            if (disableRes is NormasDisableErrors) {
                // Both ids are formatted into the error message so the caller can see which pair
                // failed.
                return ResponseHelper.error(String.Format(MessageHelper.ERROR_DISABLE_OBLIGACION, idNormaMatriz, idObligacion), null, HttpStatusCode.BadRequest);
            }
            return (disableRes == true) ? ResponseHelper.success("OK", HttpStatusCode.OK) : ResponseHelper.error(MessageHelper.INTERNAL_SERVER_ERROR, null, HttpStatusCode.InternalServerError);
        }

        /// <summary>
        /// Applies a partial update to an obligacion from the JSON body; the body is passed to the
        /// service without a null check here.
        /// </summary>
        [HttpPatch]
        [Route("api/norma-matriz/{idNormaMatriz}/obligaciones/{idObligacion}")]
        public dynamic UpdateObligacion(string idNormaMatriz, string idObligacion, [FromBody] ObligacionPatchRequestModel request)
        {
            var token = auth();
            if (token == null) {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            var updateRes = NormasService.UpdateObligacion(token.Subject, idNormaMatriz, idObligacion, request);
            if (updateRes is OblUpdateErrors) {
                // The error value's text fills the third placeholder after the two ids.
                return ResponseHelper.error(String.Format(MessageHelper.ERROR_UPDATE_OBLIGACION, idNormaMatriz, idObligacion, updateRes.ToString()), null, HttpStatusCode.BadRequest);
            }
            // On success the service's result is returned as the response body as is.
            return updateRes;
        }

        /// <summary>
        /// Get an attachment for a Norma-Base
        /// <example>
        /// curl -X GET -H "Accept: application/pdf" -H "Authorization: Bearer &lt;TOKEN&gt;" 'localhost:62754/api/norma-matriz/7f48a950-25ad-4a34-8c0a-99072a241be4/adjunto'
        /// </example>
        /// </summary>
        /// <param name="idNormaMatriz">UUID for the norma matriz</param>
        /// <returns>On success, a PDF file. Otherwise response is an error</returns>
        [HttpGet]
        [Route("api/norma-matriz/{idNormaMatriz}/adjunto")]
        public dynamic GetNormaBaseAttachment([FromUri] string idNormaMatriz, [FromUri] string token = null)
        {
            // Unlike the header-only actions, this one also accepts an optional token query
            // parameter and passes it to auth; it is null when the query omits it.
            try {
                var tokenResult = auth(token);
                if (tokenResult == null) {
                    return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
                }
                // Loads the norma-matriz record; it carries the disable date, the attachment flag
                // and the IDNormaBase used to locate the file.
                var obligacion = NormasService.FindOneByNormaMatriz(idNormaMatriz);
                // An error result, a missing record or a set FechaBaja (a disabled link) all give
                // the same 400, so the caller cannot tell these cases apart.
                if (obligacion is NormasFindErrors || obligacion == null || obligacion.FechaBaja != null) {
                    return ResponseHelper.error("Invalid parameter 'idNormaMatriz'.", null, HttpStatusCode.BadRequest);
                }

                // Ownership is checked after the existence check; not-found and unauthorized share
                // one message, which keeps the response from revealing whether the id exists for
                // another user.
                var res = NormasService.ValidateNormaMatrizOwnership(idNormaMatriz, tokenResult.Subject);
                if (res == ValidateOwnership.NormaMatrizNotFound || res == ValidateOwnership.Unathorized) {
                    return ResponseHelper.error("Invalid parameter 'idNormaMatriz'", null, HttpStatusCode.BadRequest);
                }
                else if (res == ValidateOwnership.InternalServerError) {
                    // Only the internal-error outcome is logged; the other failures are ordinary
                    // client errors.
                    LogInformation("ValidateOwnership internal server error");
                    return ResponseHelper.error("Internal Server Error", null, HttpStatusCode.InternalServerError);
                }

                // Archivo equal to 0 means no attachment is recorded, so the disk is not checked
                // at all.
                if (obligacion.Archivo == 0) {
                    return ResponseHelper.error("Attachment unavailable", null, HttpStatusCode.BadRequest);
                }

                // Get the full path for the attachment
                string attachment_path = GenerateNormaAttachmentFileLocation(obligacion.IDNormaBase);

                // Check if file exists
                if (!File.Exists(attachment_path)) {
                    return ResponseHelper.error("Unable to get file", null, HttpStatusCode.BadRequest);
                }

                // Read the contents of the file
                File.ReadAllBytes(attachment_path);

                // Create a response object
                HttpResponseMessage response = Request.CreateResponse(HttpStatusCode.OK);

                // Get the file contents, create the response
                response.Content = new StreamContent(new MemoryStream(File.ReadAllBytes(attachment_path)));
                // The content type is always PDF, matching the ".pdf" name that
                // GenerateNormaAttachmentFileLocation builds.
                response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/pdf");
                // The length is taken from the file on disk, which equals the number of bytes read
                // into the stream.
                response.Content.Headers.ContentLength = new FileInfo(attachment_path).Length;
                return response;
            } catch (Exception e) {
                return ResponseHelper.error("Internal Server Error: " + e.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Streams the PDF stored for one obligacion from the caller's own attachment folder; it
        /// accepts the same optional query token as the norma download.
        /// </summary>
        [HttpGet]
        [Route("api/norma-matriz/{idNormaMatriz}/obligaciones/{idObligacion}/adjunto")]
        public dynamic GetObligacionAttachment([FromUri] string idObligacion, [FromUri] string idNormaMatriz, [FromUri] string token = null)
        {
            try {
                var tokenResult = auth(token);
                if (tokenResult == null) {
                    return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
                }
                
                // The ownership check covers both ids at once and reports which one failed, so the
                // two invalid-parameter messages below differ.
                var res = NormasService.ValidateObligacionOwnership(idObligacion, idNormaMatriz, tokenResult.Subject);
                if (res == ValidateOwnership.ObligacionNotFound) {
                    return ResponseHelper.error("Invalid parameter 'idObligacion'", null, HttpStatusCode.BadRequest);
                }
                else if (res == ValidateOwnership.NormaMatrizNotFound || res == ValidateOwnership.Unathorized) {
                    return ResponseHelper.error("Invalid parameter 'idNormaMatriz'", null, HttpStatusCode.BadRequest);
                }
                else if (res == ValidateOwnership.InternalServerError) {
                    LogInformation("ValidateObligacionOwnership internal server error");
                    return ResponseHelper.error("Internal Server Error", null, HttpStatusCode.InternalServerError);
                }

                // Get the full path for the attachment
                var attachment_path = GenerateObligacionAttachmentFileLocation(tokenResult.Subject, idNormaMatriz, idObligacion);

                // Check if file exists
                if (!File.Exists(attachment_path)) {
                    // The database record is not consulted here; whether the file exists on disk
                    // alone decides whether there is an attachment.
                    return ResponseHelper.error("Unable to get file", null, HttpStatusCode.BadRequest);
                }

                // Read the contents of the file
                File.ReadAllBytes(attachment_path);

                // Create a response object
                HttpResponseMessage response = Request.CreateResponse(HttpStatusCode.OK);

                // Get the file contents, create the response
                response.Content = new StreamContent(new MemoryStream(File.ReadAllBytes(attachment_path)));
                response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/pdf");
                response.Content.Headers.ContentLength = new FileInfo(attachment_path).Length;

                // The body is a MemoryStream over the whole file, so the full PDF is held in
                // memory while it is sent.
                return response;
            } catch (Exception e) {
                return ResponseHelper.error("Internal Server Error: " + e.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Accepts a multipart upload and stores it as the obligacion's attachment. Checks run in
        /// order: a file is present, the extension matches, the size fits, ownership holds; only
        /// then is anything written to disk.
        /// </summary>
        [HttpPost]
        [Route("api/norma-matriz/{idNormaMatriz}/obligaciones/{idObligacion}/adjunto")]
        public dynamic PostObligacionAttachment([FromUri] string idObligacion, [FromUri] string idNormaMatriz)
        {
            try {
                var token = auth();
                if (token == null) {
                    return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
                }
                // Only the first uploaded file is used; any further files in the request are left
                // alone.
                var attachment = HttpContext.Current.Request.Files.Count > 0 ? HttpContext.Current.Request.Files[0] : null;
                if (attachment == null || attachment.ContentLength == 0) {
                    return ResponseHelper.error("Missing parameter 'file'", null, HttpStatusCode.BadRequest);
                }
                else if (Path.GetExtension(attachment.FileName) != System.Configuration.ConfigurationManager.AppSettings["AttachmentExtension"]) {
                    // Path.GetExtension includes the dot and the comparison is an exact string
                    // match, so the AttachmentExtension setting must be written the same way
                    // (".pdf" and ".PDF" count as different).
                    return ResponseHelper.error("Invalid file extension '" + Path.GetExtension(attachment.FileName) + "', the only available extension is '" + System.Configuration.ConfigurationManager.AppSettings["AttachmentExtension"] + "'" , null, HttpStatusCode.BadRequest);
                }
                else if (attachment.ContentLength > int.Parse(System.Configuration.ConfigurationManager.AppSettings["AttachmentMaxFileSize"])) {
                    // Sizes are shown in whole KB by integer division: with a 5242880-byte limit
                    // and a 6000000-byte file the message reads 5120KB and 5859KB.
                    return ResponseHelper.error("File size is too large, max allowed is " + (int.Parse(System.Configuration.ConfigurationManager.AppSettings["AttachmentMaxFileSize"]) / 1024) + "KB, current file size is '" + (attachment.ContentLength / 1024) + "KB'" , null, HttpStatusCode.BadRequest);
                }

                // Ownership is checked only after the cheap request checks, so a bad file is
                // rejected before the service is called.
                var res = NormasService.ValidateObligacionOwnership(idObligacion, idNormaMatriz, token.Subject);
                if (res == ValidateOwnership.ObligacionNotFound) {
                    return ResponseHelper.error("Invalid parameter 'idObligacion'", null, HttpStatusCode.BadRequest);
                }
                else if (res == ValidateOwnership.NormaMatrizNotFound || res == ValidateOwnership.Unathorized) {
                    return ResponseHelper.error("Invalid parameter 'idNormaMatriz'", null, HttpStatusCode.BadRequest);
                }
                else if (res == ValidateOwnership.InternalServerError) {
                    LogInformation("ValidateObligacionOwnership internal server error");
                    return ResponseHelper.error("Internal Server Error", null, HttpStatusCode.InternalServerError);
                }

                // Creates the caller's folder on first upload; SaveAs below needs the directory to
                // exist.
                var attachment_folder = GetAttachmenFolder(token.Subject);
                if(!Directory.Exists(attachment_folder)) {
                    Directory.CreateDirectory(attachment_folder);
                }
                // The stored name always ends in ".pdf", whatever extension the configuration
                // allows.
                var attachment_path = GenerateObligacionAttachmentFileLocation(token.Subject, idNormaMatriz, idObligacion);
                attachment.SaveAs(attachment_path);

                // The file is written first and the path recorded second; if recording fails, the
                // new file is removed so that disk and database stay in step.
                if (!NormasService.SetObligacionAdjunto(idObligacion, idNormaMatriz, attachment_path)) {
                    File.Delete(attachment_path);
                    return ResponseHelper.error(string.Format(MessageHelper.ERROR_UPDATE_RESOURCE, "Obligacion", idObligacion), null, HttpStatusCode.InternalServerError);
                }
                return ResponseHelper.success("OK", HttpStatusCode.OK);
            } catch (Exception e) {
                return ResponseHelper.error("Internal Server Error" + e.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Removes an obligacion's attachment after the same ownership check used by download and
        /// upload.
        /// </summary>
        [HttpDelete]
        [Route("api/norma-matriz/{idNormaMatriz}/obligaciones/{idObligacion}/adjunto")]
        public dynamic DeleteObligacionAttachment([FromUri] string idObligacion, [FromUri] string idNormaMatriz)
        {
            try {
                var token = auth();
                if (token == null) {
                    return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
                }

                //Validate ownership
                var res = NormasService.ValidateObligacionOwnership(idObligacion, idNormaMatriz, token.Subject);
                // The three failure outcomes map to the same responses as in
                // GetObligacionAttachment and PostObligacionAttachment.
                if (res == ValidateOwnership.ObligacionNotFound) {
                    return ResponseHelper.error("Invalid parameter 'idObligacion'", null, HttpStatusCode.BadRequest);
                }
                else if (res == ValidateOwnership.NormaMatrizNotFound || res == ValidateOwnership.Unathorized) {
                    return ResponseHelper.error("Invalid parameter 'idNormaMatriz'", null, HttpStatusCode.BadRequest);
                }
                else if (res == ValidateOwnership.InternalServerError) {
                    LogInformation("ValidateObligacionOwnership internal server error");
                    return ResponseHelper.error("Internal Server Error", null, HttpStatusCode.InternalServerError);
                }

                var attachment_path = GenerateObligacionAttachmentFileLocation(token.Subject, idNormaMatriz, idObligacion);
                // A missing file gives a 400 before the record is touched, so the stored path is
                // not cleared for an attachment that is already gone.
                if (!File.Exists(attachment_path)) {
                    return ResponseHelper.error("Unable to find attachment", null, HttpStatusCode.BadRequest);
                }

                // Clearing the stored path to an empty string comes first; the file is deleted
                // only after that update succeeds, so a failed update leaves both the record and
                // the file as they were.
                if (NormasService.SetObligacionAdjunto(idObligacion, idNormaMatriz, "")) {
                    File.Delete(attachment_path);
                }
                else {
                    return ResponseHelper.error(string.Format(MessageHelper.ERROR_UPDATE_RESOURCE, "Obligacion", idObligacion), null, HttpStatusCode.InternalServerError);
                }

                return ResponseHelper.success("OK", HttpStatusCode.OK);
            } catch (Exception e) {
                return ResponseHelper.error("Internal Server Error" + e.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Per-user folder under PathCarpetaAdjuntos; GenerateObligacionAttachmentFileLocation
        /// builds its paths inside this same folder. Path.Combine throws ArgumentNullException if
        /// the setting is absent.
        /// </summary>
        public static string GetAttachmenFolder(string subject)
        {
            return Path.Combine(System.Configuration.ConfigurationManager.AppSettings["PathCarpetaAdjuntos"], subject);
        }
        
        public static string GenerateObligacionAttachmentFileLocation(string subject, string idNormaMatriz, string idObligacion)
        {
            return Path.Combine(System.Configuration.ConfigurationManager.AppSettings["PathCarpetaAdjuntos"], subject, idNormaMatriz + "-" + idObligacion + ".pdf");
        }

        /// <summary>
        /// Norma base files sit in a separate flat folder named only by IDNormaBase, with no
        /// per-user subfolder, so every norma-matriz linked to the same norma base resolves to the
        /// same file.
        /// </summary>
        public static string GenerateNormaAttachmentFileLocation(string idNormaBase)
        {
            return Path.Combine(System.Configuration.ConfigurationManager.AppSettings["PathCarpetaAdjuntosNormas"], idNormaBase + ".pdf");
        }
    }
}
