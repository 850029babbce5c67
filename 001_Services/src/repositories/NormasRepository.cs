/*
 * Data access for norms, norm groups, norm types and obligations, all run through
 * RequestRepository. Several methods pass their request model straight in as the procedure's
 * parameter object. Others first build a dedicated parameter object. Multi-row lookups use Request
 * and return the list as is, while single-row lookups use GetSingleResult. The disable and
 * attachment operations reduce the procedure's reply to a bool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using PelsaNex.Entities;
using PelsaNex.Entities.GruposNormas;
using PelsaNex.Entities.Matriz;
using PelsaNex.Entities.NormaMatriz;
using PelsaNex.Entities.Normas;
using PelsaNex.Entities.Obligaciones;
using PelsaNex.Entities.TipoNorma;
using PelsaNex.Models;

namespace PelsaNex.Repositories
{
    public class NormasRepository
    {
        /// <summary>
        /// The NormaGetRequest is the parameter object itself. The same request type also drives
        /// the norm list, the norm count and the obligations by matrix, so one request can feed all
        /// four calls.
        /// </summary>
        public static List<GrupoNormaBaseSpResponse> GetGruposNormasByMatriz(NormaGetRequest normaRequest)
        {
            var result =  RequestRepository.Request<GrupoNormaBaseSpResponse>(@"MP_GET_GRUPOS_NORMAS", normaRequest);
            
            return result;
        }

        public static List<NormaBase> GetNormasByMatriz(NormaGetRequest normaRequest)
        {
            var result =  RequestRepository.Request<NormaBase>(@"MP_GET_NORMAS", normaRequest);
            return result;
        }

        /// <summary>
        /// Unlike the SearchCount methods in the other repositories, this returns the raw count
        /// rows. The caller has to read Total from the first row and handle an empty list itself.
        /// </summary>
        public static List<PaginationCount> GetNormasCountByMatriz(NormaGetRequest normaRequest)
        {
            var result =  RequestRepository.Request<PaginationCount>(@"MP_GET_NORMAS_COUNT", normaRequest);
            return result;
        }
        
        public static List<Obligaciones> GetObligacionesByMatriz(NormaGetRequest normaRequest)
        {
            var result =  RequestRepository.Request<Obligaciones>(@"MP_GET_OBL_BY_MATRIZ", normaRequest);
            return result;
        }

        public static List<Models.NormaSuperior> ImportNormas(NormaPostRequest normaRequest)
        {
            var result = RequestRepository.Request<Models.NormaSuperior>(@"MP_IMPORT_NORMAS", normaRequest);
            return result;
        }

        /// <summary>
        /// Only the country id filters the norm types, with no paging.
        /// </summary>
        public static List<TipoNormaEntity> GetTipoNormas(string idPais)
        {
            var storedProcedure = new TipoNormaSearchStoredProcedure()
            {
                IDPais = idPais
            };

            var result = RequestRepository.Request<TipoNormaEntity>(@"MP_GET_TIPO_NORMAS", storedProcedure);

            return result;
        }

        /// <summary>
        /// Procedure rows are read as GenericDeleteStoredProcedure. The result is true only when
        /// the first row has Status 1. A null result, no rows, or any other status such as 0 gives
        /// false.
        /// </summary>
        public static bool DisableNorma(string userId, int idNormaMatriz)
        {
            var storedProcedure = new DisableNormaStoredProcedure() {
                userId = userId,
                idNormaMatriz = idNormaMatriz
            };

            var result = RequestRepository.Request<GenericDeleteStoredProcedure>(@"MP_DISABLE_NORMA", storedProcedure);

            if(result == null || result.Count <= 0 || result[0].Status != 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same Status == 1 rule as DisableNorma, with the obligation id added so a single
        /// obligation under the norm-matrix link is targeted.
        /// </summary>
        public static bool DisableObligacion(string userId, int idNormaMatriz, int idObligacion)
        {
            var storedProcedure = new DisableObligacionStoredProcedure() {
                userId = userId,
                idNormaMatriz = idNormaMatriz,
                idObligacion = idObligacion
            };

            var result = RequestRepository.Request<GenericDeleteStoredProcedure>(@"MP_DISABLE_OBLIGACION", storedProcedure);

            if(result == null || result.Count <= 0 || result[0].Status != 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// In GetSingleResult, the first type argument is the row type to return and the second is
        /// the type of the parameter object.
        /// </summary>
        public static NormaBase FindOneByNormaMatriz(int idNormaMatriz)
        {
            var result =  RequestRepository.GetSingleResult<NormaBase, FindNormaMatrizStoredProcedure>(@"MP_FIND_NORMA_MATRIZ", 
                new FindNormaMatrizStoredProcedure() {
                    idNormaMatriz = idNormaMatriz
                }
            );

            return result;
        }

        /// <summary>
        /// The request model is sent as is, and every returned obligation row is kept.
        /// </summary>
        public static List<GetObligacionesSpResponse> GetObligacionesByNormaMatriz(GetOblByNormaMatrizRequest request)
        {
            var result =  RequestRepository.Request<GetObligacionesSpResponse>(@"MP_GET_OBL_BY_NORMA_MATRIZ", request);
            return result;
        }

        /// <summary>
        /// The update request doubles as the parameter object, and the updated obligation comes
        /// back as a single row.
        /// </summary>
        public static Obligaciones UpdateObligacion(UpdateObligacionRequest request)
        {
            var result =  RequestRepository.GetSingleResult<Obligaciones, UpdateObligacionRequest>(@"MP_UPDATE_NORMA_MATRIZ_OBL", request);
            return result;
        }

        public static Obligaciones FindObligacionById(GetOblByIdRequest request)
        {
            var result =  RequestRepository.GetSingleResult<Obligaciones, GetOblByIdRequest>(@"MP_GET_OBL_BY_ID", request);
            return result;
        }

        public static bool SetObligacionAdjunto(string idObligacion, string idNormaMatriz, string filePath)
        {
            // Ids are strings here, while DisableObligacion takes them as ints.
            var procedure = new SetObligacionAdjuntoStoredProcedure()
            {
                idNormaMatriz = idNormaMatriz,
                idObligacion = idObligacion,
                adjunto = filePath,
            };

            var result = RequestRepository.GetSingleResult<SetObligacionAdjuntoResultado, SetObligacionAdjuntoStoredProcedure>(@"MP_SET_OBLIGACION_ADJUNTO", procedure);

            // Success depends on the procedure's Result value: 1 gives true, while 0 or a negative
            // value gives false.
            return (result.Result > 0);
        }
    }
}
