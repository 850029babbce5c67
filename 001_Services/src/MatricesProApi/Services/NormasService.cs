/*
 * Serves the norms attached to a matriz and their obligations: paged listings, bulk import by
 * alcance, disabling, partial updates and ownership checks. GetGruposNormas and GetNormas check a
 * chain of lookups before querying: user, then matriz, then planta, then empresa, then the
 * empresa's usuario-pais, whose owner must be the caller. Most methods return either a result
 * model or an error enum value typed as object or dynamic, so callers tell them apart by runtime
 * type. The ownership validators call FindOneByNormaMatriz and GetObligacionesByNormaMatriz and
 * test for error values before reading fields from the results.
 */
using PelsaNex.Entities.GruposNormas;
using PelsaNex.Entities.Matriz;
using PelsaNex.Entities.Normas;
using PelsaNex.Entities.NormaMatriz;
using PelsaNex.Entities.Obligaciones;
using PelsaNex.Entities.Planta;
using PelsaNex.Entities.TipoNorma;
using PelsaNex.Entities.User;
using PelsaNex.Helpers;
using PelsaNex.Models;
using PelsaNex.Models.Empresa;
using PelsaNex.Models.Normas;
using PelsaNex.Models.Obligaciones;
using PelsaNex.Models.PlantaTemas;
using PelsaNex.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace PelsaNex.Services
{
    public class NormasService
    {
        /// <summary>
        /// Alcance name that ImportNormas always skips, so no norms are imported for that scope.
        /// </summary>
        private static string DISABLED_ALCANCE = "Corporativo";

        /// <summary>
        /// Returns a paged list of the distinct scope and tema groups for a matriz, or a
        /// NormasGetErrors value at the first failed lookup or authorization check.
        /// </summary>
        public static Object GetGruposNormas(string idMatriz, NormasGetRequestModel request, string uuid)
        {
            try
            {
                // Page and size are normalized first because the same values are sent to the
                // stored procedure and copied into the response.
                request.Page = PaginationHelper.GetPage(request.Page);
                request.PageSize = PaginationHelper.GetPageSize(request.PageSize);

                ResponseModel user = UsuarioRepository.GetIdUsuario(new DataRequest { Uuid = uuid });
                if (user == null) return NormasGetErrors.UserNotFound;

                MatrizEntity matriz = MatrizService.FindOne(idMatriz, uuid);
                if (matriz == null) return NormasGetErrors.MatrizNotFound;

                PlantaEntity plant = PlantaService.FindOne(matriz.IDPlanta, uuid);
                if (plant == null) return NormasGetErrors.PlantaNotFound;

                EmpresaGetResponse company = EmpresaService.GetEmpresa(plant.IDEmpresa, uuid);
                if (company == null) return NormasGetErrors.EmpresaNotFound;

                // Ownership is decided through the empresa's usuario-pais record: the caller
                // passes only if that record's IDUsuario equals the caller's id.
                UsuarioPaisEntity userCountry = UsuarioRepository.FindUserPais(company.Data.IDUsuarioPais);
                if (userCountry == null) return NormasGetErrors.UserNotFound;
                if (userCountry.IDUsuario != user.Id) return NormasGetErrors.Unauthorized;

                // int.Parse throws a FormatException on a non-numeric idMatriz, which the general
                // catch turns into InternalServerError; every filter goes through
                // CastHelper.GetIdFromString instead.
                var groups = NormasRepository.GetGruposNormasByMatriz(new NormaGetRequest
                {
                    IDMatriz = int.Parse(idMatriz),
                    IDTema = CastHelper.GetIdFromString(request.IDTema),
                    IDAlcance = CastHelper.GetIdFromString(request.IDAlcance),
                    IDPais = CastHelper.GetIdFromString(request.IDPais),
                    IDRegion = CastHelper.GetIdFromString(request.IDRegion),
                    IDProvincia = CastHelper.GetIdFromString(request.IDProvincia),
                    IDMunicipio = CastHelper.GetIdFromString(request.IDMunicipio),
                    IDAutoridadAplicacion = CastHelper.GetIdFromString(request.IDAutoridadAplicacion),
                    IDAlcanceAutApp = CastHelper.GetIdFromString(request.IDAlcanceAutApp),
                    IDPaisAutApp = CastHelper.GetIdFromString(request.IDPaisAutApp),
                    IDRegionAutApp = CastHelper.GetIdFromString(request.IDRegionAutApp),
                    IDMunicipioAutApp = CastHelper.GetIdFromString(request.IDMunicipioAutApp),
                    IDProvinciaAutApp = CastHelper.GetIdFromString(request.IDProvinciaAutApp),
                    NombreNorma = request.NormaBase,
                    Eliminado = request.Eliminado,
                    Page = request.Page,
                    PageSize = request.PageSize
                });

                // The total count is read from the first row only, so every row is expected to
                // carry the same Total; an empty page gives a total of 0.
                int total = groups.Count > 0 ? groups[0].Total : 0;

                List<GrupoNormaBase> groupedGroups = new List<GrupoNormaBase>();
                // Projects each stored procedure row onto the response shape, keeping the scope
                // ids, scope names and tema and leaving out the Total column.
                groups.ForEach((GrupoNormaBaseSpResponse group) =>
                {
                    groupedGroups.Add(new GrupoNormaBase
                    {
                        IDAlcance = group.IDAlcance,
                        IDPais = group.IDPais,
                        IDRegion = group.IDRegion,
                        IDProvincia = group.IDProvincia,
                        IDMunicipio = group.IDMunicipio,
                        IDTema = group.IDTema,
                        Alcance = group.Alcance,
                        Pais = group.Pais,
                        Region = group.Region,
                        Provincia = group.Provincia,
                        Municipio = group.Municipio,
                        Tema = group.Tema
                    });
                });

                var result = new GruposNormasResponseModel
                {
                    Page = request.Page,
                    PageSize = request.PageSize,
                    PageTotal = PaginationHelper.GetMaxPage(request.PageSize, total),
                    TotalResults = total,
                    Data = groupedGroups
                };

                // A page past the last one is reported as an error rather than as an empty list;
                // for example, Page 3 against a PageTotal of 2 returns PaginationOverflow.
                if (result.Page > result.PageTotal) return NormasGetErrors.PaginationOverflow;
                else return result;
            }
            catch (QueryException ex)
            {
                return NormasGetErrors.ErrorOnStoredProcedure;
            }
            catch (Exception ex)
            {
                return NormasGetErrors.InternalServerError;
            }
        }

        /// <summary>
        /// Returns a paged list of normas for a matriz, using the same lookup and ownership chain
        /// as GetGruposNormas but taking the total from a separate count query.
        /// </summary>
        public static object GetNormas(string idMatriz, NormasGetRequestModel request, string uuid)
        {
            try
            {
                request.Page = PaginationHelper.GetPage(request.Page);
                request.PageSize = PaginationHelper.GetPageSize(request.PageSize);

                ResponseModel user = UsuarioRepository.GetIdUsuario(new DataRequest { Uuid = uuid });
                if (user == null) return NormasGetErrors.UserNotFound;

                MatrizEntity matriz = MatrizService.FindOne(idMatriz, uuid);
                if (matriz == null) return NormasGetErrors.MatrizNotFound;

                PlantaEntity plant = PlantaService.FindOne(matriz.IDPlanta, uuid);
                if (plant == null) return NormasGetErrors.PlantaNotFound;

                EmpresaGetResponse company = EmpresaService.GetEmpresa(plant.IDEmpresa, uuid);
                if (company == null) return NormasGetErrors.EmpresaNotFound;

                UsuarioPaisEntity userCountry = UsuarioRepository.FindUserPais(company.Data.IDUsuarioPais);
                if (userCountry == null) return NormasGetErrors.UserNotFound;
                if (userCountry.IDUsuario != user.Id) return NormasGetErrors.Unauthorized;

                // Unlike GetGruposNormas, the matriz id goes through CastHelper here, so a
                // non-numeric id does not throw at this point.
                var normasDB = NormasRepository.GetNormasByMatriz(new NormaGetRequest
                {
                    IDMatriz = CastHelper.GetIdFromString(idMatriz),
                    IDTema = CastHelper.GetIdFromString(request.IDTema),
                    IDAlcance = CastHelper.GetIdFromString(request.IDAlcance),
                    IDPais = CastHelper.GetIdFromString(request.IDPais),
                    IDRegion = CastHelper.GetIdFromString(request.IDRegion),
                    IDProvincia = CastHelper.GetIdFromString(request.IDProvincia),
                    IDMunicipio = CastHelper.GetIdFromString(request.IDMunicipio),
                    IDAutoridadAplicacion = CastHelper.GetIdFromString(request.IDAutoridadAplicacion),
                    IDAlcanceAutApp = CastHelper.GetIdFromString(request.IDAlcanceAutApp),
                    IDPaisAutApp = CastHelper.GetIdFromString(request.IDPaisAutApp),
                    IDRegionAutApp = CastHelper.GetIdFromString(request.IDRegionAutApp),
                    IDMunicipioAutApp = CastHelper.GetIdFromString(request.IDMunicipioAutApp),
                    IDProvinciaAutApp = CastHelper.GetIdFromString(request.IDProvinciaAutApp),
                    NombreNorma = request.NormaBase,
                    Eliminado = request.Eliminado,
                    Page = request.Page,
                    PageSize = request.PageSize
                });

                // The count query gets the same filters as the page query so that TotalResults and
                // PageTotal describe the same result set.
                var totalDB = NormasRepository.GetNormasCountByMatriz(new NormaGetRequest
                {
                    IDMatriz = CastHelper.GetIdFromString(idMatriz),
                    IDTema = CastHelper.GetIdFromString(request.IDTema),
                    IDAlcance = CastHelper.GetIdFromString(request.IDAlcance),
                    IDPais = CastHelper.GetIdFromString(request.IDPais),
                    IDRegion = CastHelper.GetIdFromString(request.IDRegion),
                    IDProvincia = CastHelper.GetIdFromString(request.IDProvincia),
                    IDMunicipio = CastHelper.GetIdFromString(request.IDMunicipio),
                    IDAutoridadAplicacion = CastHelper.GetIdFromString(request.IDAutoridadAplicacion),
                    IDAlcanceAutApp = CastHelper.GetIdFromString(request.IDAlcanceAutApp),
                    IDPaisAutApp = CastHelper.GetIdFromString(request.IDPaisAutApp),
                    IDRegionAutApp = CastHelper.GetIdFromString(request.IDRegionAutApp),
                    IDMunicipioAutApp = CastHelper.GetIdFromString(request.IDMunicipioAutApp),
                    IDProvinciaAutApp = CastHelper.GetIdFromString(request.IDProvinciaAutApp),
                    NombreNorma = request.NormaBase,
                    Eliminado = request.Eliminado,
                    Page = request.Page,
                    PageSize = request.PageSize
                });

                // An empty count result is treated as a failure of the count query, not as zero
                // results, so this method never returns a zero-total response.
                if (totalDB.Count <= 0) return NormasGetErrors.PaginationCountInternalServerError; 

                var result = new NormasResponseModel
                {
                    Page = request.Page,
                    PageSize = request.PageSize,
                    PageTotal = PaginationHelper.GetMaxPage(request.PageSize, totalDB[0].Total),
                    TotalResults = totalDB[0].Total,
                    Data = normasDB
                };

                // Applies the same overflow rule as GetGruposNormas, comparing against the page
                // total worked out from the count query.
                if (result.Page > result.PageTotal) return NormasGetErrors.PaginationOverflow;
                else return result;
            }
            catch (QueryException ex)
            {
                return NormasGetErrors.ErrorOnStoredProcedure;
            }
            catch (Exception ex)
            {
                return NormasGetErrors.InternalServerError;
            }
        }

        /// <summary>
        /// Imports a base norm and tema into a matriz once for each distinct location implied by
        /// combining every plant alcance with every system alcance of the country, and returns 1
        /// when every import call finishes.
        /// </summary>
        public static dynamic ImportNormas(string uuid, string idMatriz, string idNormaBase, string idTema)
        {
            try
            {
                // Records each alcance type and location key already imported, so repeated
                // combinations are skipped within this call.
                var listAlcancesHistory = new List<AlcancesHistory>();
                var listNormaSuperior = new List<NormaSuperior>();

                MatrizEntity matriz = MatrizService.FindOne(idMatriz, uuid);
                // The user is loaded here and compared with the usuario-pais owner only after the
                // alcance lists are loaded, so the not-found errors before that point can be
                // returned to any caller.
                ResponseModel user = UsuarioRepository.GetIdUsuario(new DataRequest { Uuid = uuid });
                if (matriz == null) return NormasImportErrors.MatrizNotFound;

                PlantaEntity plant = PlantaService.FindOne(matriz.IDPlanta, uuid);
                if (plant == null) return NormasImportErrors.PlantaNotFound;

                EmpresaGetResponse company = EmpresaService.GetEmpresa(plant.IDEmpresa, uuid);
                if (company == null) return NormasImportErrors.EmpresaNotFound;

                UsuarioPaisEntity userCountry = UserService.FindUserPais(company.Data.IDUsuarioPais);
                if (userCountry == null) return NormasImportErrors.UserPaisNotFound;

                var country = PaisService.FindOne(userCountry.IDPais);
                if (country == null) return NormasImportErrors.PaisNotFound;

                // Both ids are parsed with int.Parse, so non-numeric ids throw and end in
                // InternalServerError.
                List<AlcanceEntity> plantAlcances = UserService.GetAlcance(
                    int.Parse(userCountry.IDUsuarioPais),
                    int.Parse(plant.IDPlanta)
                );

                if (plantAlcances.Count <= 0) return NormasImportErrors.PlantaAlcancesNotFound;

                List<PelsaNex.Entities.Alcance.AlcanceEntity> systemAlcances = AlcanceService.GetListaAlcances(userCountry.IDPais);
                if (systemAlcances.Count <= 0) return NormasImportErrors.SystemAlcancesNotFound;

                if (user.Id != userCountry.IDUsuario) return NormasImportErrors.Unauthorized;

                // Only the first page, with up to 999 plant temas, is read; their tema ids become
                // the comma list sent with every import request.
                var plantTemasDBpaginated = PlantaTemasService.Search(new PlantaTemasSearchRequest
                {
                    IDMatriz = idMatriz,
                    IDPlanta = plant.IDPlanta,
                    Pagina = 1,
                    PaginaResultados = 999
                }, uuid);

                // For temas 4, 9 and 12 this gives "4,9,12"; with no temas it gives an empty
                // string.
                string plantaTemasIds = String.Join(",", plantTemasDBpaginated.Data.Select(x => x.IDTema));

                // Nested loop: each plant alcance is paired with every system alcance, so the
                // number of import attempts before de-duplication is the product of the two list
                // sizes.
                plantAlcances.ForEach((AlcanceEntity plantaAlcance) =>
                {
                    systemAlcances.ForEach((PelsaNex.Entities.Alcance.AlcanceEntity alcance) =>
                    {
                        // The disabled alcance is always skipped, and Regional is skipped as well
                        // when the country has 3 levels.
                        if (alcance.Alcance == DISABLED_ALCANCE || (country.Niveles == 3 && alcance.Alcance == "Regional")) return;

                        // An alcance name outside the four handled below keeps all four location
                        // ids null and is imported with no location.
                        string idPais = null;
                        string idRegion = null;
                        string idProvincia = null;
                        string idMunicipio = null;

                        // Each scope carries the ids down to its own level; for example, Municipal
                        // sends país, provincia and municipio.
                        if (alcance.Alcance == "Nacional")
                        {
                            idPais = plantaAlcance.IDPais;
                        }
                        else if (alcance.Alcance == "Regional")
                        {
                            idPais = plantaAlcance.IDPais;
                            idRegion = plantaAlcance.IDRegion;
                        }
                        else if (alcance.Alcance == "Provincial")
                        {
                            idPais = plantaAlcance.IDPais;
                            // Region is included for provincial and municipal scopes only in
                            // 4-level countries; in a 3-level country provinces hang directly
                            // under the país.
                            idRegion = country.Niveles == 4 ? plantaAlcance.IDRegion : null;
                            idProvincia = plantaAlcance.IDProvincia;
                        }
                        else if (alcance.Alcance == "Municipal")
                        {
                            idPais = plantaAlcance.IDPais;
                            idRegion = country.Niveles == 4 ? plantaAlcance.IDRegion : null;
                            idProvincia = plantaAlcance.IDProvincia;
                            idMunicipio = plantaAlcance.IDMunicipio;
                        }

                        // Because the key depends only on the scope's own level, plant alcances
                        // that share a province map to the same Provincial key.
                        var alcanceUniqueId = GetImportAlcanceUniqueId(alcance, country, idRegion, idProvincia, idMunicipio);
                        // Duplicates are matched by alcance type together with the key. For
                        // example, two plant alcances in province 7 with different municipios
                        // import Provincial once and Municipal twice, and Nacional only once
                        // because its key is the country id.
                        var isDuplicate = listAlcancesHistory.FindIndex(x => x.AlcanceType == alcance.Alcance && x.Id == alcanceUniqueId) != -1;

                        if (isDuplicate) return;

                        listAlcancesHistory.Add(new AlcancesHistory { AlcanceType = alcance.Alcance, Id = alcanceUniqueId });

                        NormaPostRequest normaPostRequest = new NormaPostRequest
                        {
                            IDMatriz = idMatriz,
                            IDNormaBase = idNormaBase,
                            IDTema = idTema,
                            IDPais = idPais,
                            IDRegion = idRegion,
                            IDProvincia = idProvincia,
                            IDMunicipio = idMunicipio,
                            IDAlcance = alcance.IDAlcance,
                            PlantaTemasIds = plantaTemasIds,
                        };

                        // Each distinct combination calls the repository's import right away,
                        // inside the loop, so a QueryException in a later pass happens after
                        // earlier imports have already run.
                        List<NormaSuperior> normasSuperior = NormasRepository.ImportNormas(normaPostRequest);

                        listNormaSuperior.AddRange(normasSuperior);
                    });
                });

                return 1;
            }
            catch (QueryException ex)
            {
                return NormasImportErrors.ErrorOnStoredProcedure;
            }
            catch (Exception ex)
            {
                return NormasImportErrors.InternalServerError;
            }
        }

        /// <summary>
        /// Returns the norm types for a país straight from the repository, with no user or
        /// ownership check and no exception handling.
        /// </summary>
        public static List<TipoNormaEntity> GetTipoNormas(string idPais)
        {
            List<TipoNormaEntity> typeNorms = NormasRepository.GetTipoNormas(idPais);
            return typeNorms;
        }

        /// <summary>
        /// Builds the de-duplication key for ImportNormas from the level that the alcance names:
        /// the country id for Nacional and De Otro Tipo, otherwise the region, provincia or
        /// municipio id passed in.
        /// </summary>
        public static string GetImportAlcanceUniqueId(PelsaNex.Entities.Alcance.AlcanceEntity alcance, PelsaNex.Entities.Pais.PaisEntity country, string idRegion, string idProvincia, string idMunicipio)
        {
            string alcanceUniqueId = null;

            if (alcance.Alcance == "Nacional" || alcance.Alcance == "De Otro Tipo")
            {
                alcanceUniqueId = country.IDPais;
            }
            else if (alcance.Alcance == "Regional")
            {
                alcanceUniqueId = idRegion;
            }
            else if (alcance.Alcance == "Provincial")
            {
                alcanceUniqueId = idProvincia;
            }
            else if (alcance.Alcance == "Municipal")
            {
                alcanceUniqueId = idMunicipio;
            }

            // Any other alcance name gives null, so in ImportNormas such an alcance type is
            // imported at most once per call.
            return alcanceUniqueId;
        }

        /// <summary>
        /// Loads one norma-matriz record, returning either the repository result or a
        /// NormasFindErrors value; callers must test for the enum before reading fields.
        /// </summary>
        public static dynamic FindOneByNormaMatriz(string idNormaMatriz)
        {
            try
            {
                // A non-numeric id throws a FormatException here and comes back as
                // NormasFindErrors.InternalServerError.
                var parsedId = int.Parse(idNormaMatriz);
                var normaMatriz = NormasRepository.FindOneByNormaMatriz(parsedId);
                return normaMatriz;
            }
            catch (QueryException ex)
            {
                return NormasFindErrors.ErrorOnStoredProcedure;
            }
            catch (Exception ex)
            {
                return NormasFindErrors.InternalServerError;
            }
        }

        /// <summary>
        /// Disables a norma-matriz for the caller after checking that the norma's usuario-pais
        /// belongs to the caller, and returns the repository's boolean result.
        /// </summary>
        public static dynamic DisableNorma(string uuid, string idNormaMatriz)
        {
            try
            {
                var user = UsuarioRepository.GetIdUsuario(new DataRequest { Uuid = uuid });
                // The record is dynamic, so IDUsuarioPais is resolved at runtime; a missing member
                // throws and ends in the general catch.
                dynamic norma = FindOneByNormaMatriz(idNormaMatriz);

                // Mismatched ownership returns a ResponseHelper error with HTTP 401 instead of a
                // NormasDisableErrors value.
                if (UsuarioRepository.FindUserPais(norma.IDUsuarioPais).IDUsuario != user.Id)
                    return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);

                // The caller's user id is passed along with the parsed norma-matriz id to the
                // repository.
                bool normaMatriz = NormasRepository.DisableNorma(user.Id, int.Parse(idNormaMatriz));
                return normaMatriz;
            }
            catch (QueryException ex)
            {
                return NormasDisableErrors.ErrorOnStoredProcedure;
            }
            catch (Exception ex)
            {
                return NormasDisableErrors.InternalServerError;
            }
        }

        /// <summary>
        /// Disables one obligation of a norma-matriz, using the same ownership test as
        /// DisableNorma, and returns whatever the repository returns.
        /// </summary>
        public static dynamic DisableObligacion(string uuid, string idNormaMatriz, string idObligacion)
        {
            try
            {
                var user = UsuarioRepository.GetIdUsuario(new DataRequest { Uuid = uuid });
                dynamic norma = FindOneByNormaMatriz(idNormaMatriz);

                if (UsuarioRepository.FindUserPais(norma.IDUsuarioPais).IDUsuario != user.Id)
                    return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);

                // Both ids are parsed with int.Parse, so non-numeric input throws and maps to
                // NormasDisableErrors.InternalServerError.
                var obligacion = NormasRepository.DisableObligacion(user.Id, int.Parse(idNormaMatriz), int.Parse(idObligacion));
                return obligacion;
            }
            catch (QueryException ex)
            {
                return NormasDisableErrors.ErrorOnStoredProcedure;
            }
            catch (Exception ex)
            {
                return NormasDisableErrors.InternalServerError;
            }
        }

        /// <summary>
        /// Applies a partial update to one obligation: fields left unset in the request keep their
        /// current stored values.
        /// </summary>
        public static Object UpdateObligacion(string uuid, string idNormaMatriz, string idObligacion, ObligacionPatchRequestModel request)
        {
            try
            {
                var user = UsuarioRepository.GetIdUsuario(new DataRequest { Uuid = uuid });
                if (user == null) return OblUpdateErrors.Unauthorized;

                dynamic norma = FindOneByNormaMatriz(idNormaMatriz);
                // This compares the lookup result with null only; FindOneByNormaMatriz reports its
                // own failures as an enum value, not null.
                if (norma == null) return OblUpdateErrors.NormaMatrizNotFound;

                var usuarioPais = UsuarioRepository.FindUserPais(norma.IDUsuarioPais);
                // A missing usuario-pais record and an owner mismatch both return Unauthorized.
                if (usuarioPais == null || usuarioPais.IDUsuario != user.Id) return OblUpdateErrors.Unauthorized;

                // Loads the current obligation so that unset request fields can be filled from it
                // before the update.
                var currentObligacion = NormasRepository.FindObligacionById(new GetOblByIdRequest
                {
                    IDNormaMatriz = idNormaMatriz,
                    IDObligacion = idObligacion
                });
                if (currentObligacion == null) return OblUpdateErrors.OblNotFound;

                // Merge step: Observaciones and Verificaciones fall back when null, and Archivo
                // when the nullable has no value, so the repository always receives a full set of
                // fields.
                if (request.Observaciones == null) request.Observaciones = currentObligacion.Observaciones;
                if (!request.Archivo.HasValue) request.Archivo = currentObligacion.Archivo;
                if (request.Verificaciones == null) request.Verificaciones = currentObligacion.Verificaciones;

                var updatedObligacion = NormasRepository.UpdateObligacion(new UpdateObligacionRequest
                {
                    IDObligacion = idObligacion,
                    IDNormaMatriz = idNormaMatriz,
                    Observaciones = request.Observaciones,
                    Verificaciones = request.Verificaciones,
                    Archivo = request.Archivo
                });

                return updatedObligacion;
            }
            catch (QueryException ex)
            {
                return OblUpdateErrors.ErrorOnStoredProcedure;
            }
            catch (Exception ex)
            {
                return OblUpdateErrors.InternalServerError;
            }
        }

        /// <summary>
        /// Returns one page of obligations for a norma-matriz, or PaginationOverflow; there is no
        /// try block here, so repository or parsing exceptions reach the caller.
        /// </summary>
        public static Object GetObligacionesByNormaMatriz(string idNormaMatriz, ObligacionesGetRequestModel request, string uuid)
        { 
            // The request's Page and PageSize are passed on as given, without the PaginationHelper
            // normalization used by the other listing methods.
            var normasMatriz = NormasRepository.GetObligacionesByNormaMatriz(new GetOblByNormaMatrizRequest
            {
                IDNormaMatriz = int.Parse(idNormaMatriz),
                Eliminado = request.Eliminado,
                Page = request.Page,
                PageSize = request.PageSize
            });

            var oblResponse = new GetObligacionesControllerResponse();

            var obligaciones = new List<PelsaNex.Entities.Obligaciones.Obligaciones>();

            // Copies each stored procedure row into the obligation entity, leaving out the Total
            // column.
            normasMatriz.ForEach((GetObligacionesSpResponse obl) =>
            {
                obligaciones.Add(new PelsaNex.Entities.Obligaciones.Obligaciones
                {
                    DeBaja = obl.DeBaja,
                    FechaBaja = obl.FechaBaja,
                    IDNormaBase = obl.IDNormaBase,
                    IDNormaMatriz = obl.IDNormaMatriz,
                    IDObligacion = obl.IDObligacion,
                    IDTipoOb = obl.IDTipoOb,
                    Obligacion = obl.Obligacion,
                    Observaciones = obl.Observaciones,
                    Verificaciones = obl.Verificaciones
                });
            });

            oblResponse.Data = obligaciones;
            oblResponse.Page = request.Page;
            oblResponse.PageSize = request.PageSize;
            // As elsewhere, the total is read from the first row, and an empty result gives 0 for
            // both PageTotal and TotalResults.
            oblResponse.PageTotal = PaginationHelper.GetMaxPage(request.PageSize, normasMatriz.Count > 0 ? normasMatriz[0].Total : 0);
            oblResponse.TotalResults = normasMatriz.Count > 0 ? normasMatriz[0].Total : 0;

            // The overflow error is a NormasGetErrors value, which lets
            // ValidateObligacionOwnership detect it with a type test.
            if (oblResponse.Page > oblResponse.PageTotal) return NormasGetErrors.PaginationOverflow;

            return (oblResponse);
        }

        /// <summary>
        /// Stores an attachment path for an obligation through the repository and returns its
        /// success flag, with no ownership check or exception handling here.
        /// </summary>
        public static bool SetObligacionAdjunto(string idObligacion, string idNormaMatriz, string filePath)
        {
            var setNormaObl = NormasRepository.SetObligacionAdjunto(idObligacion, idNormaMatriz, filePath);
            return setNormaObl;
        }

        /// <summary>
        /// Checks that an obligation exists, is active, belongs to an active norma-matriz and that
        /// the subject's user has an active usuario-pais matching the norma's, returning the first
        /// failing ValidateOwnership value.
        /// </summary>
        public static ValidateOwnership ValidateObligacionOwnership(string idObligacion, string idNormaMatriz, string subject)
        {
            try
            {
                // Null or empty ids fail before any lookup is made.
                if (idObligacion == null || idObligacion.Length <= 0) return ValidateOwnership.ObligacionNotFound;
                if (idNormaMatriz == null || idNormaMatriz.Length <= 0) return ValidateOwnership.NormaMatrizNotFound;

                dynamic norma = FindOneByNormaMatriz(idNormaMatriz);
                // A lookup error, null, or a set FechaBaja (a disabled norma) all count as not
                // found.
                var normaMatrizNotFound = norma is NormasFindErrors || norma == null || norma.FechaBaja != null;
                if (normaMatrizNotFound) return ValidateOwnership.NormaMatrizNotFound;

                // Up to 999 obligations are loaded from the first page with Eliminado 0, so an
                // obligation beyond those rows is reported as not found.
                dynamic normasObligaciones = GetObligacionesByNormaMatriz(idNormaMatriz, new ObligacionesGetRequestModel
                {
                    Eliminado = 0,
                    Page = 1,
                    PageSize = 999
                }, subject);

                // A listing error, such as PaginationOverflow when the norma has no obligations,
                // is reported as ObligacionNotFound.
                if (normasObligaciones is NormasGetErrors || normasObligaciones.Data == null) return ValidateOwnership.ObligacionNotFound;

                List<PelsaNex.Entities.Obligaciones.Obligaciones> oblList = normasObligaciones.Data;

                // The ids are compared as strings, so they must match exactly.
                var currentObligacion = oblList.Find(x => x.IDObligacion == idObligacion);
                // A found obligation that is marked DeBaja is treated the same as a missing one.
                if (currentObligacion == null || currentObligacion.DeBaja) return ValidateOwnership.ObligacionNotFound;

                UserEntity currentUser = UserService.GetUserBySubject(subject);
                // An unknown subject is reported as an internal error rather than as unauthorized.
                if (currentUser == null) return ValidateOwnership.InternalServerError;

                var userCountries = UsuarioRepository.GetCountries(currentUser.IDUsuario);

                // Matches the user's country links against the norma's usuario-pais; a matching
                // link marked DeBaja does not count, so the result is Unathorized.
                var userCountry = userCountries.Find((GetUserCountryResponse x) =>
                {
                    var belongsToUserCountry = x.IDUsuarioPais == norma.IDUsuarioPais;
                    if (belongsToUserCountry == false) return false;
                    return belongsToUserCountry && !x.DeBaja;
                });

                if (userCountry == null) return ValidateOwnership.Unathorized;

                return ValidateOwnership.Validated;
            }
            catch (Exception ex)
            {
                return ValidateOwnership.InternalServerError;
            }
        }

        /// <summary>
        /// Same ownership test as ValidateObligacionOwnership without the obligation step: the
        /// norma-matriz must exist and not be disabled, and the subject's user must have an active
        /// usuario-pais matching the norma's.
        /// </summary>
        public static ValidateOwnership ValidateNormaMatrizOwnership(string idNormaMatriz, string subject)
        {
            try
            {
                if (idNormaMatriz == null || idNormaMatriz.Length <= 0) return ValidateOwnership.NormaMatrizNotFound;

                dynamic norma = FindOneByNormaMatriz(idNormaMatriz);
                // As in the obligation check, a lookup error, null or a set FechaBaja all give
                // NormaMatrizNotFound.
                var normaMatrizNotFound = norma is NormasFindErrors || norma == null || norma.FechaBaja != null;
                if (normaMatrizNotFound) return ValidateOwnership.NormaMatrizNotFound;

                UserEntity currentUser = UserService.GetUserBySubject(subject);
                if (currentUser == null) return ValidateOwnership.InternalServerError;

                var userCountries = UsuarioRepository.GetCountries(currentUser.IDUsuario);

                // The comparison reads IDUsuarioPais from the dynamic norma at runtime, and only
                // an active link (DeBaja false) grants access.
                var userCountry = userCountries.Find((GetUserCountryResponse x) =>
                {
                    var belongsToUserCountry = x.IDUsuarioPais == norma.IDUsuarioPais;
                    if (belongsToUserCountry == false) return false;
                    return belongsToUserCountry && !x.DeBaja;
                });

                if (userCountry == null) return ValidateOwnership.Unathorized;

                return ValidateOwnership.Validated;
            }
            catch (Exception ex)
            {
                return ValidateOwnership.InternalServerError;
            }
        }
    }
}
