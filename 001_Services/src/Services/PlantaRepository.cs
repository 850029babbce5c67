/*
 * Maps planta requests onto stored-procedure models and runs them through RequestRepository: paged
 * search and count by company, create, lookup, update, delete, and assigning an alcance to a
 * planta. Create and Update share one procedure, told apart by IDPlanta 0 versus the parsed id.
 * Ids arrive as strings and go through int.Parse, so a malformed id throws. Delete turns its
 * Result code into a bool, except for -3, which becomes an exception carrying the procedure's own
 * text.
 */
using PelsaNex.Entities;
using PelsaNex.Entities.Planta;
using PelsaNex.Entities.User;
using PelsaNex.Models.Planta;
using System;
using System.Collections.Generic;

namespace PelsaNex.Repositories
{
    public class PlantaRepository
    {
        /**
         * <summary>Busca las plantas.</summary>
         * 
         * <param name="request">PlantaSearchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>List<![CDATA[<PlantaEntity>]]></returns>
         */
        public static List<PlantaEntity> Search(PlantaSearchRequest request, string uuid)
        {
            // Filters are company, name and address, plus paging. SearchCount builds the same
            // model, so the page and the total agree.
            var storedProcedureModel = new PlantaSearchStoredProcedure() {
                IDEmpresa = request.IDEmpresa,
                Planta = request.Planta,
                Direccion = request.Direccion,
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados
            };

            List<PlantaEntity> documentos = new List<PlantaEntity>();
            // The initial empty list is overwritten. When nothing matches, the result is null.
            documentos = RequestRepository.Request<PlantaEntity>("MP_GET_PLANTAS", storedProcedureModel);

            return documentos;
        }

        /**
         * <summary>Saber cuantas plantas existen con los parámetros proporcionados.</summary>
         * 
         * <param name="request">PlantaSearchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>int</returns>
         */
        public static int SearchCount(PlantaSearchRequest request, string uuid)
        {
            var storedProcedureModel = new PlantaSearchStoredProcedure()
            {
                IDEmpresa = request.IDEmpresa,
                Planta = request.Planta,
                Direccion = request.Direccion,
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados
            };

            // Only the first row's Total is read. A null or empty result counts as 0.
            List<PaginationCount> result = RequestRepository.Request<PaginationCount>("MP_GET_PLANTAS_COUNT", storedProcedureModel);

            // Control
            if (result == null || result.Count == 0) { return 0; }

            return result[0].Total;
        }

        /**
         * <summary>Crear planta.</summary>
         * 
         * <param name="request">PlantaPostRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>PlantaEntity</returns>
         */
        public static PlantaEntity Create(PlantaPostRequest request, string uuid)
        {
            // IDPlanta 0 and the IDEmpresa field are what differ from Update's model.
            // PlantaService.Create has already confirmed that the company exists.
            var storedProcedureModel = new PlantaPostPatchStoredProcedure
            {
                IDPlanta = 0,
                Planta = request.Planta,
                Direccion = request.Direccion,
                IDEmpresa = request.IDEmpresa
            };

            // A null or empty result becomes null, which PlantaService.Create reports as a failed
            // create.
            var result = RequestRepository.Request<PlantaEntity>("CM_PATCH_PLANTA", storedProcedureModel);

            // Control
            if (result == null || result.Count == 0) {
                return null;
            }

            return result[0];
        }

        /**
         * <summary>Buscar una planta.</summary>
         * 
         * <param name="idPlanta">string</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>PlantaEntity</returns>
         */
        public static PlantaEntity FindOne(string idPlanta, string uuid)
        {
            // The id is parsed to int before the call, so a non-numeric id throws FormatException
            // instead of returning null.
            var storedProcedureModel = new PlantaGetStoredProcedure()
            {
                IDPlanta = int.Parse(idPlanta),
            };

            var result = RequestRepository.Request<PlantaEntity>("MP_GET_PLANTA", storedProcedureModel);
            
            // Control
            if (result == null || result.Count == 0) { return null; }
            
            return result[0];
        }

        /**
         * <summary>Actualiza datos de una planta.</summary>
         * 
         * <param name="idPlanta">string</param>
         * <param name="request">PlantaPatchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>PlantaEntity</returns>
         */
        public static PlantaEntity Update(string idPlanta, PlantaPatchRequest request, string uuid)
        {
            // IDEmpresa is not set, so this model never carries a company id. Planta and Direccion
            // arrive already cleaned by PlantaService.Update.
            var storedProcedureModel = new PlantaPostPatchStoredProcedure
            {
                IDPlanta = int.Parse(idPlanta),
                Planta = request.Planta,
                Direccion = request.Direccion
            };

            var result = RequestRepository.Request<PlantaEntity>("CM_PATCH_PLANTA", storedProcedureModel);

            // Control.
            if (result == null || result.Count == 0) { return null; }
            
            return result[0];
        }

        /**
         * <summary>Elimina una planta.</summary>
         * 
         * <param name="idPlanta">string</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>bool</returns>
         */
        public static bool Delete(string idPlanta, string uuid)
        {
            var storedProcedureModel = new PlantaGetStoredProcedure()
            {
                IDPlanta = int.Parse(idPlanta)
            };

            // Result codes: a null or empty result and 0 give false, -3 throws, and any other
            // value gives true.
            var result = RequestRepository.Request<ResultEntity>("CM_PLANTA_DELETE", storedProcedureModel);

            if (result == null || result.Count == 0) {
                return false;
            }

            if (result[0].Result == 0) {
                return false;
            }

            if (result[0].Result == -3)
            {
                // ResultText from the procedure becomes the exception message. It propagates out
                // of PlantaService.Delete, which does not catch it.
                throw new Exception(result[0].ResultText);
            }

            return true;
        }

        /**
         * <summary>Asigna un alcance a una planta.</summary>
         * 
         * <param name="planta">PlantaEntity</param>
         * <param name="request">PlantaMunicipioPostRequest</param>
         * 
         * <returns>PlantaMunicipiosEntity</returns>
         */
        public static PlantaMunicipiosEntity SetAlcance(PlantaEntity planta, PlantaMunicipioPostRequest request)
        {
            // IDPlantaEmpresa is filled from the loaded entity's Empresa, so this method needs the
            // full PlantaEntity rather than just an id. The alcance, municipio and country ids
            // come from the request.
            var storedProcedureModel = new PlantaSetAlcanceStoredProcedure
            {
                IDPlanta = planta.IDPlanta,
                IDPlantaEmpresa = planta.Empresa,
                IDAlcance = request.IDAlcance,
                IDMunicipio = request.IDMunicipio,
                IDPais = request.IDPais
            };

            // Rejections from the procedure come back as exceptions, whose messages
            // PlantaService.SetAlcance compares against known texts.
            var result = RequestRepository.Request<PlantaMunicipiosEntity>("CM_ADD_ALCANCE", storedProcedureModel);

            // Control.
            if (result == null || result.Count == 0) { return null; }

            return result[0];
        }

    }
}
