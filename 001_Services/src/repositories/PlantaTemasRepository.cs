/*
 * Data access for the links between plants and topics. It uses the Request overload with two type
 * arguments: the first is the procedure's row type and the second is the element type of the list
 * that comes back. Create first flattens IDTema, which may be a JSON array or a single value, into
 * one comma-separated string. FindOne and Delete share the same parameter type keyed by the
 * plant-topic id.
 */
using PelsaNex.Controllers;
using PelsaNex.Entities.PlantaTemas;
using PelsaNex.Entities.Temas;
using PelsaNex.Models;
using PelsaNex.Models.PlantaTemas;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace PelsaNex.Repositories
{
	public static class PlantaTemasRepository
	{
        public static List<PlantasTemasEntity> Search(PlantaTemasSearchRequest request, string uuid)
        {
            var storedProcedure = new PlantaTemasSearchStoredProcedure()
            {
                IDPlanta = request.IDPlanta,
                IDTipoMatriz = request.IDTipoMatriz,
                IDMatriz = request.IDMatriz,
                Eliminado = request.Eliminado,
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados,
            };
            
            var result =  RequestRepository.Request<TemasSearchSpResponse, PlantasTemasEntity>("MP_GET_PLANTA_TEMAS", storedProcedure);

            return result;
        }
        
        /// <summary>
        /// The paging fields are left unset, so the count covers every row matching the filters and
        /// not just one page.
        /// </summary>
        public static int SearchCount(PlantaTemasSearchRequest request, string uuid)
        {
            var storedProcedure = new PlantaTemasSearchStoredProcedure()
            {
                IDPlanta = request.IDPlanta,
                IDTipoMatriz = request.IDTipoMatriz,
                IDMatriz = request.IDMatriz,
                Eliminado = request.Eliminado,
            };
            
            var result =  RequestRepository.Request<Entities.PaginationCount, Entities.PaginationCount>("MP_GET_PLANTA_TEMAS_COUNT", storedProcedure);
           
            return result[0].Total;
        }
        
        public static bool Create(PlantaTemasPostRequest request, string uuid)
        {
            string idTema = "";

            // IDTema is checked at run time. When it is null, dynamicType is null and neither
            // branch runs, so idTema keeps its initial value.
            Type dynamicType = request.IDTema?.GetType();
            
            if(dynamicType == typeof(JArray))
            {
                // A JSON array such as ["3","7"] becomes "3,7", so several topics go to the
                // procedure in one parameter.
                var temasList = (request.IDTema as JArray).ToObject<List<string>>();
                idTema = string.Join(",", temasList);
            }
            else if(dynamicType != null)
            {
                // Any non-array value is sent as its string form, for example the number 5 becomes
                // "5".
                idTema = request.IDTema.ToString();
            }
            
            var storedProcedure = new TemasPostStoredProcedure()
            {
                IDPlanta = request.IDPlanta,
                IDTema = idTema,
                IDMatriz = request.IDMatriz,
                User = uuid,
            };

            Debug.WriteLine("PlantaTema: " + idTema);
            var response =  RequestRepository.Request<TemasPostSpResponse>("MP_CREATE_PLANTA_TEMAS", storedProcedure);
            Debug.WriteLine("PlantaTema Result: " + response[0].Success);
            // The result is true only when the first reply row has Success equal to 1.
            return response[0].Success == 1;
        }
        
        public static PlantasTemasEntity FindOne(int idPlantaTema, string uuid)
        {
            var storedProcedure = new TemasGetStoredProcedure()
            {
                IDPlantaTema = idPlantaTema,
                User = uuid,
            };
            
            // This runs the same procedure as Search, but with a parameter object keyed by
            // IDPlantaTema instead of the search filters.
            var responses =  RequestRepository.Request<TemasGetSpResponse, PlantasTemasEntity>("MP_GET_PLANTA_TEMAS", storedProcedure);

            if(responses.Count <= 0)
            {
                return null;
            }

            return responses[0];
        }
        
        public static bool Delete(int idPlantaTema, string uuid)
        {
            var storedProcedure = new TemasGetStoredProcedure()
            {
                IDPlantaTema = idPlantaTema,
                User = uuid,
            };
            
            // Unlike the company and plant Delete methods, this one treats at least one returned
            // row as success.
            var responses =  RequestRepository.Request<TemasGetSpResponse, PlantasTemasEntity>("MP_DELETE_PLANTA_TEMAS", storedProcedure);

            return responses.Count > 0;
        }
	}
}
