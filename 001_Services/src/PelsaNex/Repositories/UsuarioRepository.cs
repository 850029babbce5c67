/*
 * Runs user-related stored procedures and maps their rows to models. Most methods build a
 * parameter object, call RequestRepository.Request, and return either the whole list or its first
 * row, with null when no row comes back. The external-user methods instead open a new DbConnection
 * per call and use GetListData directly. Write-style calls, such as saving a user or resetting and
 * increasing the use count, ignore any rows returned.
 */
using PelsaNex.ConnectionDB;
using PelsaNex.Entities.User;
using PelsaNex.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelsaNex.Repositories
{
    public class UsuarioRepository
    {
        public static ResponseModel GetIdUsuario(DataRequest dataForRequest)
        {
            DbConnection dbCn = new DbConnection();
            List<ResponseModel> data = dbCn.GetListData<ResponseModel>("MP_GET_ID_USUARIO_EXTERNO", dataForRequest);
            if (data != null && data.Count > 0)
            {
                return data[0];
            }
            return null;       
        }

        public static void SaveUsuario(string Uuid, string Id, string Email)
        {
            DbConnection dbCn = new DbConnection();
            dbCn.GetListData<ResponseModel>("MP_PUT_USUARIO_EXTERNO", new UsuarioExternoModel()
            {
                Uuid = Uuid,
                Id = Id,
                Email = Email
            });
        }

        /// <summary>
        /// Pairs with ResetUses and IncreaseUses, which change the same count through their own
        /// procedures; all three take the same DataRequest shape.
        /// </summary>
        public static UserCount GetUserUses(DataRequest dataForRequest)
        {
            DbConnection dbCn = new DbConnection();
            List<UserCount> data = dbCn.GetListData<UserCount>("MP_GET_COUNT_USUARIO_EXTERNO", dataForRequest);
            if (data != null && data.Count > 0)
            {
                return data[0];
            }

            return null;

        }

        public static void ResetUses(DataRequest dataForRequest)
        {
            DbConnection dbCn = new DbConnection();
            dbCn.GetListData<ResponseModel>("MP_RESET_COUNT_USUARIO_EXTERNO", dataForRequest);
        }

        public static void IncreaseUses(DataRequest dataForRequest)
        {
            DbConnection dbCn = new DbConnection();
            dbCn.GetListData<ResponseModel>("MP_INCREASE_COUNT_USUARIO_EXTERNO", dataForRequest);
        }

        public static bool Register(RegisterUserModel dataForRequest)
        {
            List<ResponseModel> response = RequestRepository.Request<ResponseModel>("MP_CREATE_USER_MATRICES", dataForRequest);
            // Success means the procedure returned at least one row; a null or empty list counts
            // as failure.
            if (response == null || response.Count == 0) 
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// country chooses how the country is identified: a string is sent as Pais with IDPais 0,
        /// and an int as IDPais with Pais empty. Only those two runtime types pass; a long or any
        /// other value reaches the throw.
        /// </summary>
        public static SyncUserCountryResponse SetCountryStatus(string userId, dynamic country, bool activated)
        {
            SyncUserCountryStoredProcedure procedure = new SyncUserCountryStoredProcedure
            {
                User = userId,
                DeBaja = activated ? 0 : 1
            };

            if (country is string)
            {
                procedure.Pais = country;
                procedure.IDPais = 0;
            }
            else if (country is int)
            {
                procedure.IDPais = country;
                procedure.Pais = "";
            }
            else
            {
                throw new System.Exception("SetCountryStatus invalid 'country' type");
            }

            List<SyncUserCountryResponse> result = RequestRepository.Request<SyncUserCountryResponse>("MP_SET_USER_COUNTRY", procedure);
            return result[0];
        }

        public static List<GetUserCountryResponse> GetCountries(string userId)
        {
            GetUserCountryStoredProcedure procedure = new GetUserCountryStoredProcedure
            {
                User = userId
            };
            return RequestRepository.Request<GetUserCountryResponse>("MP_GET_USER_COUNTRY", procedure);
        }

        public static List<GetUserStatusResponse> GetUserStatus(string userId)
        {
            GetUserStatusStoredProcedure procedure = new GetUserStatusStoredProcedure()
            {
                Uuid = userId
            };

            return RequestRepository.Request<GetUserStatusResponse>("MP_GET_USER_STATUS", procedure);
        }

        /// <summary>
        /// Both ids go to MP_GET_ALCANCE unchanged, and the list is returned exactly as Request
        /// gives it, so it may hold no rows.
        /// </summary>
        public static List<AlcanceEntity> GetAlcance(int idUsuarioPais, int idPlanta=0)
        {
            AlcanceGetStoredProcedure procedure = new AlcanceGetStoredProcedure
            {
                IDUsuarioPais = idUsuarioPais,
                IDPlanta = idPlanta
            };
            var list = RequestRepository.Request<AlcanceEntity>("MP_GET_ALCANCE", procedure);
            return list;
        }

        /// <summary>
        /// Takes the user-country id as a string, unlike GetAlcance's int, and returns the first
        /// row or null.
        /// </summary>
        public static UsuarioPaisEntity FindUserPais(string idUsuarioPais)
        {
            List<UsuarioPaisEntity> list = RequestRepository.Request<UsuarioPaisEntity>("MP_GET_USER_PAIS", new UsuarioPaisGetStoredProcedure
            {
                IDUsuarioPais = idUsuarioPais
            });

            if(list == null || !(list.Count > 0))
            {
                return null;
            }

            return list[0];
        }

        /// <summary>
        /// Looks up one record by IDPlantaMunicipio through a PlantaMunicipio parameter object,
        /// maps the row to the user AlcanceEntity, and returns null when none comes back.
        /// </summary>
        public static Entities.User.AlcanceEntity FindOneAlcance(int idPlantaMunicipio)
        {
            Entities.PlantaMunicipio.PlantaMunicipioFindStoredProcedure procedure = new Entities.PlantaMunicipio.PlantaMunicipioFindStoredProcedure
            {
                IDPlantaMunicipio = idPlantaMunicipio
            };
            List<AlcanceEntity> result= RequestRepository.Request<AlcanceEntity>("MP_FIND_PLANTA_MUNI",procedure);
            if ( result == null || result.Count == 0)
            {
                return null;
            }

            return result[0];
        }

        /// <summary>
        /// The uuid is sent as Subject; a null or empty list gives null, otherwise the first user.
        /// </summary>
        public static UserEntity GetUserBySubject(string uuid)
        {
            var procedure = new GetUserBySubjectSqlRequest
            {
                Subject = uuid
            };

            var result = RequestRepository.Request<UserEntity>("MP_GET_USER_BY_SUBJECT",procedure);

            return (result == null || result.Count <= 0) ? null : result[0];
        }
    }
}
