/*
 * Plant data access that builds stored procedure parameter objects from request models and runs
 * them through RequestRepository.Request. List searches return rows unchanged, counts take Total
 * from the first row, and single-row operations return the first row or null. SetAlcance links a
 * plant to a municipality and copies the procedure's reply into a PlantaMunicipiosEntity. No state
 * is shared between calls.
 */
using PelsaNex.Entities.Planta;
using PelsaNex.Models.Planta;
using System.Collections.Generic;

namespace PelsaNex.Repositories
{
    public class PlantaRepository
    {
        public static List<PlantaEntity> Search(PlantaSearchRequest request, string uuid)
        {
            // The plant can be filtered by plant id, company id, name and address, plus the paging
            // values.
            var storedProcedure = new PlantaSearchStoredProcedure() {
                IDPlanta = request.IDPlanta,
                IDEmpresa = request.IDEmpresa,
                User = uuid,
                Planta = request.Planta,
                Direccion = request.Direccion,
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados,
            };

            var result = RequestRepository.Request<PlantaEntity>(@"MP_GET_PLANTAS", storedProcedure);

            return result;
        }

        public static int SearchCount(PlantaSearchRequest request, string uuid)
        {
            // Mirrors Search's parameters, paging included, so the count lines up with the listed
            // filters.
            var storedProcedure = new PlantaSearchStoredProcedure() {
                IDPlanta = request.IDPlanta,
                IDEmpresa = request.IDEmpresa,
                User = uuid,
                Planta = request.Planta,
                Direccion = request.Direccion,
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados,
            };

            var result = RequestRepository.Request<Entities.PaginationCount>(@"MP_GET_PLANTAS_COUNT", storedProcedure);

            if(result == null || result.Count == 0)
            {
                // No count row is reported as zero, not as an error.
                return 0;
            }

            return result[0].Total;
        }

        public static PlantaEntity Create(PlantaPostRequest request, string uuid)
        {
            // The owning company id comes from the request, so the new plant is created under that
            // company.
            var storedProcedure = new PlantaPostStoredProcedure()
            {
                IDEmpresa = request.IDEmpresa,
                Planta = request.Planta,
                Direccion = request.Direccion,
                User = uuid,
            };

            var result = RequestRepository.Request<PlantaEntity>(@"MP_CREATE_PLANTA", storedProcedure);

            if(result == null || result.Count == 0)
            {
                return null;
            }

            return result[0];
        }

        public static PlantaEntity FindOne(string idPlanta, string uuid)
        {
            var storedProcedure = new PlantaGetStoredProcedure()
            {
                IDPlanta = idPlanta,
                User = uuid,
            };

            var result = RequestRepository.Request<PlantaEntity>(@"MP_GET_PLANTA", storedProcedure);

            if(result == null || result.Count == 0)
            {
                return null;
            }

            return result[0];
        }

        public static PlantaEntity Update(string idPlanta, PlantaPatchRequest request, string uuid)
        {
            // This is the only method here that parses the id. A non-numeric idPlanta throws
            // FormatException before the procedure runs, for example "12" becomes 12 but "abc"
            // throws.
            var storedProcedure = new PlantaPatchStoredProcedure()
            {
                IDPlanta = int.Parse(idPlanta),
                Planta = request.Planta,
                Direccion = request.Direccion,
                User = uuid
            };

            var result = RequestRepository.Request<PlantaEntity>(@"MP_UPDATE_PLANTA", storedProcedure);

            if(result == null || result.Count == 0)
            {
                return null;
            }

            return result[0];
        }

        /// <summary>
        /// As in EmpresaRepository, a null or empty row set means success, and any returned row
        /// means false.
        /// </summary>
        public static bool Delete(string idPlanta, string uuid)
        {
            var storedProcedure = new PlantaDeleteStoredProcedure()
            {
                IDPlanta = idPlanta,
                User = uuid,
            };

            var result = RequestRepository.Request<PlantaEntity>(@"MP_DELETE_PLANTA", storedProcedure);

            if(result == null || result.Count == 0)
            {
                return true;
            }

            return false;
        }

        public static PlantaMunicipiosEntity SetAlcance(PlantaEntity planta, PlantaMunicipioPostRequest request)
        {
            // The plant id is taken from the passed entity, not the request, so the caller must
            // have loaded the plant first.
            var storedProcedure = new PlantaMunicipioPostStoredProcedure()
            {
                IDMunicipio = request.IDMunicipio,
                IDPlanta = planta.IDPlanta,
            };

            var result = RequestRepository.Request<PlantaMunicipiosSetResponse>(@"MP_SET_PLANTA_MUNICIPIO", storedProcedure);

            if(result == null || result.Count == 0)
            {
                return null;
            }

            var resultItem = result[0];

            // The three ids from the first row are copied into a new entity. A reply with no rows
            // yields null instead.
            return new PlantaMunicipiosEntity()
            {
                IDPlantaMunicipio = resultItem.IDPlantaMunicipio,
                IDMunicipio = resultItem.IDMunicipio,
                IDPlanta = resultItem.IDPlanta
            };
        }
    }
}
