/*
 * Serves the lower administrative levels (2, 3 and 4) of a country over GET routes. Each action
 * first calls auth() and returns an Unauthorized error when it yields no token. List actions then
 * confirm the country exists through PaisService.FindOne before handing off to LevelService.
 * Single-item lookups parse the numeric id and go straight to LevelService, wrapping a hit in
 * LevelGetResponse. Level 4 list actions also require the country to declare at least four levels.
 * A missing resource becomes a BadRequest built from ERROR_FIND_RESOURCE with a resource label and
 * the id as received.
 */
using PelsaNex.Entities.Pais;
using PelsaNex.Models;
using PelsaNex.Controllers.ControllerBase;
using PelsaNex.Helpers;
using PelsaNex.Services;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using System.IdentityModel.Tokens.Jwt;

namespace PelsaNex.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class LevelController : ApiControllerBase
    {
        #region Controller Constants
        public static readonly string CONTROLLER_NAME = "level";
        #endregion

        #region level2
        [HttpGet]
        [Route("api/niveles2")]
        public object GetLevel2(string idPais)
        {
            // auth() yields the caller's JWT or null, and a null token stops the request here
            // before any lookup runs.
            var token = auth();

            if (token == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            // The country check comes before the level query, so an unknown idPais is reported as
            // a missing "Pais" and never reaches LevelService.
            PaisEntity paisEntity = PaisService.FindOne(idPais);
            if (paisEntity == null)
            {
                return BadRequest(
                    String.Format(MessageHelper.ERROR_FIND_RESOURCE, "Pais", idPais));
            }

            // The LevelService result is returned as is, with no LevelGetResponse wrapper, unlike
            // the single-item actions below.
            return LevelService.GetLevel2(idPais);
        }

        [HttpGet]
        [Route("api/niveles2/{idNivel2}")]
        public object FindOneLevel2(string idNivel2, string idPais)
        {
            var token = auth();

            if (token == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            // idPais is not part of the route, so it comes from the query string, and no country
            // check is made here. Int32.Parse throws on a non-numeric idNivel2 such as "abc", so
            // only digit strings reach LevelService.
            ResponseModel level2Entity = LevelService.FindOneLevel2(idPais, Int32.Parse(idNivel2));
            if (level2Entity == null)
            {
                return BadRequest(
                    String.Format(MessageHelper.ERROR_FIND_RESOURCE, "Nivel 2", idNivel2));
            }

            return new LevelGetResponse
            {
                Data = level2Entity
            };
        }
        #endregion


        #region level3
        /// <summary>
        /// This does the same lookup as GetLevel3 below, but here idNivel2 is taken from the route
        /// path, while the /api/niveles3 route reads it from the query string.
        /// </summary>
        [HttpGet]
        [Route("api/niveles2/{idNivel2}/niveles3")]
        public object GetLevel3FromLevel2(string idPais, string idNivel2)
        {
            var token = auth();

            if (token == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            PaisEntity paisEntity = PaisService.FindOne(idPais);
            if (paisEntity == null)
            {
                return BadRequest(
                    String.Format(MessageHelper.ERROR_FIND_RESOURCE, "Pais", idPais));
            }

            return LevelService.GetLevel3(idPais, idNivel2);
        }

        [HttpGet]
        [Route("api/niveles3")]
        public object GetLevel3(string idPais, string idNivel2)
        {
            var token = auth();

            if (token == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            PaisEntity paisEntity = PaisService.FindOne(idPais);
            if (paisEntity == null)
            {
                return BadRequest(
                    String.Format(MessageHelper.ERROR_FIND_RESOURCE, "Pais", idPais));
            }
            return LevelService.GetLevel3(idPais, idNivel2);
        }

        [HttpGet]
        [Route("api/niveles3/{idNivel3}")]
        public object FindOneLevel3(string idNivel3, string idPais)
        {
            var token = auth();

            if (token == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            // As in FindOneLevel2, the id is parsed as plain digits and the country is not looked
            // up first.
            ResponseModel level3Entity = LevelService.FindOneLevel3(idPais, Int32.Parse(idNivel3));
            if (level3Entity == null)
            {
                return BadRequest(
                    String.Format(MessageHelper.ERROR_FIND_RESOURCE, "Nivel 3", idNivel3));
            }

            return new LevelGetResponse
            {
                Data = level3Entity
            };
        }
        #endregion


        #region level4
        [HttpGet]
        [Route("api/niveles3/{idNivel3}/niveles4")]
        public object GetLevel4FromLevel3(string idPais, string idNivel3)
        {
            var token = auth();

            if (token == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            PaisEntity paisEntity = PaisService.FindOne(idPais);
            if (paisEntity == null)
            {
                return BadRequest(
                    String.Format(MessageHelper.ERROR_FIND_RESOURCE, "Pais", idPais));
            }

            // A country whose Niveles is below 4 has no fourth level. With Niveles = 3 the request
            // ends here with ERROR_COUNTRY_LEVEL4_DISABLED; with 4 or more it continues to
            // LevelService.
            if (paisEntity.Niveles < 4)
            {
                return BadRequest(MessageHelper.ERROR_COUNTRY_LEVEL4_DISABLED);
            }

            return LevelService.GetLevel4(idPais, idNivel3);
        }

        [HttpGet]
        [Route("api/niveles4")]
        public object GetLevel4(string idPais, string idNivel3)
        {
            var token = auth();

            if (token == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            PaisEntity paisEntity = PaisService.FindOne(idPais);
            if (paisEntity == null)
            {
                return BadRequest(
                    String.Format(MessageHelper.ERROR_FIND_RESOURCE, "Pais", idPais));
            }

            // This runs the same checks as GetLevel4FromLevel3, with idNivel3 read from the query
            // string instead of the path.
            if (paisEntity.Niveles < 4)
            {
                return BadRequest(MessageHelper.ERROR_COUNTRY_LEVEL4_DISABLED);
            }

            return LevelService.GetLevel4(idPais, idNivel3);
        }

        [HttpGet]
        [Route("api/niveles4/{idNivel4}")]
        public object FindOneLevel4(string idNivel4, string idPais)
        {
            var token = auth();

            if (token == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }
            
            // Unlike levels 2 and 3, the level-4 id is passed through EncryptService.DecryptText
            // before Int32.Parse, so the decrypted text must be digits for the parse to succeed.
            ResponseModel level4Entity = LevelService.FindOneLevel4(idPais, Int32.Parse(Services.EncryptService.DecryptText(idNivel4)));
            if (level4Entity == null)
            {
                // The error echoes idNivel4 exactly as the client sent it, before decryption.
                return BadRequest(
                    String.Format(MessageHelper.ERROR_FIND_RESOURCE, "Nivel 4", idNivel4));
            }

            return new LevelGetResponse
            {
                Data = level4Entity
            };
        }
        #endregion
    }
}
