/*
 * Maps matrix requests onto stored-procedure calls for search, count, create, find, update and
 * delete. It turns string IDs from requests into integers and shapes the rows the database returns
 * into MatrizEntity objects. Most methods call RequestRepository.Request with a procedure name and
 * a parameter object, but Create opens its own DbConnection and calls GetListData. Search and
 * SearchCount build identical parameter objects, so a page of rows can be paired with its total
 * count. Update relies on the current entity, as FindOne returns it, to fill in fields that the
 * patch leaves unset.
 */
using System.Diagnostics;
using PelsaNex.Entities.Matriz;
using PelsaNex.Entities;
using PelsaNex.Helpers;
using PelsaNex.Models.Matriz;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;

namespace PelsaNex.Repositories
{
    public class MatrizRepository
    {
        /// <summary>
        /// An empty ID string becomes 0 in the parameters. A non-numeric ID makes int.Parse throw
        /// FormatException before the try is reached, so only database errors turn into a null
        /// result here.
        /// </summary>
        public static List<MatrizEntity> Search(MatrizSearchRequest request, string uuid)
        {

            var data = new MatrizSearchStoredProcedure
            {
                IDMatriz = request.IDMatriz.Length > 0 ? int.Parse(request.IDMatriz) : 0,
                IDPlanta = request.IDPlanta.Length > 0 ? int.Parse(request.IDPlanta) : 0,
                IDTipoMatriz = request.IDTipoMatriz.Length > 0 ? int.Parse(request.IDTipoMatriz) : 0,
                FechaInicio = request.FechaInicio,
                FechaCierre = request.FechaCierre,
                User = uuid,
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados
            };

            // On a SqlException this returns null rather than an empty list, so callers have to
            // check for null.
            try
            {
                return RequestRepository.Request<MatrizEntity>("MP_GET_MATRICES", data);
            }
            catch(SqlException e)
            {
                Debug.WriteLine(e.Message);
                return null;
            }
        }

        /// <summary>
        /// The parameters, paging fields included, match those of Search. Only the first row's
        /// Total is used. There is no try here, so a SqlException reaches the caller.
        /// </summary>
        public static int SearchCount(MatrizSearchRequest request, string uuid)
        {
            var data = new MatrizSearchStoredProcedure
            {
                IDMatriz = request.IDMatriz.Length > 0 ? int.Parse(request.IDMatriz) : 0,
                IDPlanta = request.IDPlanta.Length > 0 ? int.Parse(request.IDPlanta) : 0,
                IDTipoMatriz = request.IDTipoMatriz.Length > 0 ? int.Parse(request.IDTipoMatriz) : 0,
                FechaInicio = request.FechaInicio,
                FechaCierre = request.FechaCierre,
                User = uuid,
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados
            };

            var response = RequestRepository.Request<PaginationCount>("MP_GET_MATRICES_COUNT", data);

            // A null response or an empty result counts as zero matrices.
            if (response == null || response.Count == 0)
                return 0;
            else
                return response[0].Total;
        }

        public static MatrizEntity Create(MatrizPostRequest request, string uuid)
        {

            // FechaInicio must be MM-dd-yyyy under en-US or ParseExact throws. It is sent on as
            // yyyy-MM-dd HH:mm:ss with the time at midnight. The null-conditional on FechaCierre
            // leaves the closing date null when FormatStringDate returns null.
            var data = new MatrizPostStoredProcedure
            {
                IDPlanta = int.Parse(request.IDPlanta),
                IDTipoMatriz = int.Parse(request.IDTipoMatriz),
                FechaInicio = DateTime.ParseExact(request.FechaInicio, "MM-dd-yyyy", new CultureInfo("en-US")).Date.ToString("yyyy-MM-dd HH:mm:ss"),
                FechaCierre = FormatHelper.FormatStringDate(request.FechaCierre)?.Date.ToString("yyyy-MM-dd HH:mm:ss"),
                User = uuid,
            };
            // Create goes straight through DbConnection.GetListData instead of RequestRepository.
            var dbConnection = new ConnectionDB.DbConnection();
            var response = dbConnection.GetListData<MatrizPostSpResponse>("MP_CREATE_MATRIZ", data);
            if(response == null ||(response.Count == 0 ))
            {
                return null;
            }
            // A non-empty Error column in the first row becomes an exception carrying that
            // message, and nothing in this method catches it.
            if (response[0].Error != null && response[0].Error.Length > 0)
            {
                throw new Exception(response[0].Error);
            }
            // When no closing date was sent, the returned entity gets 01-01-1900. The dates in the
            // result are parsed from the request, not read from the database row.
            var finalFechaCierre = request.FechaCierre ?? "01-01-1900";

                return new MatrizEntity
                {
                    IDMatriz = response[0].IDMatriz.ToString(),
                    IDPlanta = response[0].IDPlanta.ToString(),
                    IDTipoMatriz = response[0].IDTipoMatriz.ToString(),
                    FechaInicio = DateTime.ParseExact(request.FechaInicio, "MM-dd-yyyy", new CultureInfo("en-US")),
                    FechaCierre = DateTime.ParseExact(finalFechaCierre, "MM-dd-yyyy", new CultureInfo("en-US"))
                };
        }

        /// <summary>
        /// An unparsable ID and a database error both return null, the same result as not found. An
        /// Error column in the row throws a generic Exception, which neither catch clause handles.
        /// </summary>
        public static MatrizEntity FindOne(string idMatriz, string uuid)
        {
            try
            {
                var data = new MatrizGetStoredProcedure
                {
                    IDMatriz = int.Parse(idMatriz),
                    User = uuid
                };

                var list = RequestRepository.Request<MatrizGetSpResponse>("MP_FIND_MATRIZ", data);
                if (list == null || list.Count == 0)
                {
                    return null;
                }
                if (list[0].Error != null && list[0].Error.Length > 0)
                {
                    throw new Exception(list[0].Error);
                }
                return new MatrizEntity
                {
                    IDMatriz = list[0].IDMatriz.ToString(),
                    IDPlanta = list[0].IDPlanta.ToString(),
                    IDTipoMatriz = list[0].IDTipoMatriz.ToString(),
                    FechaInicio = list[0].FechaInicio,
                    FechaCierre = list[0].FechaCierre
                };
            }
            catch (SqlException e)
            {
                Debug.WriteLine(e.Message);
                return null;
            }
            catch (FormatException e)
            {
                Debug.WriteLine(e.Message);
                return null;
            }
        }

        public static MatrizEntity Update(MatrizEntity matriz, MatrizPatchRequest request, string uuid)
        {

            // Fields the patch left at their defaults (DateTime default or null IDs) take the
            // stored entity's values, so the procedure always receives a full record. This changes
            // the request object in place.
            if (request.FechaCierre == default(DateTime))
            {
                request.FechaCierre = matriz.FechaCierre;
            }

            if (request.FechaInicio == default(DateTime))
            {
                request.FechaInicio = matriz.FechaInicio;
            }

            if (request.IDPlanta == null)
            {
                request.IDPlanta = matriz.IDPlanta;
            }

            if (request.IDTipoMatriz == null)
            {
                request.IDTipoMatriz = matriz.IDTipoMatriz;
            }

            System.Diagnostics.Debug.WriteLine(request.FechaInicio.ToString("MM-dd-yyyy"));
            System.Diagnostics.Debug.WriteLine(request.FechaCierre.ToString("MM-dd-yyyy"));

            // The start date is sent as MM-dd-yyyy text, while the closing date goes through
            // FormatHelper.FormatDate.
            var data = new MatrizPatchStoredProcedure
            {
                IDMatriz = int.Parse(matriz.IDMatriz),
                IDPlanta = int.Parse(request.IDPlanta),
                IDTipoMatriz = int.Parse(request.IDTipoMatriz),
                FechaInicio = request.FechaInicio.ToString("MM-dd-yyyy"),
                FechaCierre = FormatHelper.FormatDate(request.FechaCierre),
                User = uuid
            };

            // Because the result is dynamic, property access on the rows is resolved at run time.
            // Unlike Create and FindOne, this method does not check an Error column, and a
            // SqlException reaches the caller.
            dynamic response = RequestRepository.Request<MatrizPatchSpResponse>("MP_UPDATE_MATRIZ", data);

            if (response == null || response.Count == 0)
            {
                return null;
            }

            return new MatrizEntity
            {
                IDMatriz = response[0].IDMatriz.ToString(),
                IDPlanta = response[0].IDPlanta.ToString(),
                IDTipoMatriz = response[0].IDTipoMatriz.ToString(),
                FechaInicio = response[0].FechaInicio,
                FechaCierre = response[0].FechaCierre
            };
        }

        /// <summary>
        /// Returns true whenever the procedure yields at least one row, without looking at its
        /// contents. Any exception, including a non-numeric ID, gives false.
        /// </summary>
        public static bool Delete(string idMatriz, string uuid)
        {

            try
            {
                var data = new MatriDeleteStoredProcedure
                {
                    IDMatriz = int.Parse(idMatriz),
                    User = uuid
                };

                var list = RequestRepository.Request<MatrizDeleteSpResponse>("MP_DELETE_MATRIZ", data);
                if (list == null || list.Count == 0)
                {
                    return false;
                }

                return true;
            }
            catch (SqlException e)
            {
                Debug.WriteLine(e.Message);
                return false;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return false;
            }
        }
    }
}
