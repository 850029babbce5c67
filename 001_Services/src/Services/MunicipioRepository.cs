/*
 * Fetches level-3 and level-4 place lists by name through DbConnection.GetListData. Each level has
 * its own stored procedure, and each call creates a new connection object.
 */
using PelsaNex.ConnectionDB;
using PelsaNex.Models;
using System.Collections.Generic;

namespace PelsaNex.Services
{
    public class MunicipioRepository
    {
        public static List<ResponseModel> GetLevel3(DataRequest dataForRequest)
        {
            DbConnection connection = new DbConnection();
            return connection.GetListData<ResponseModel>("GET_LEVEL_3", dataForRequest);
        }

        public static List<ResponseModel> GetLevel4(DataRequest dataForRequest)
        {
            DbConnection connection = new DbConnection();
            return connection.GetListData<ResponseModel>("GET_LEVEL_4", dataForRequest);
        }
    }
}
