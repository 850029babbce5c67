/*
 * Runs the GET_LEVEL_2 procedure through a fresh DbConnection and returns its rows as they come.
 */
using PelsaNex.ConnectionDB;
using PelsaNex.Models;
using System.Collections.Generic;
using System.Web;

namespace PelsaNex.Reposotories
{
    public class ProvinciasRepository
    {
        /// <summary>
        /// The name has no MP_ prefix, unlike the MP_GET_LEVEL_2 used by LevelRepository.
        /// </summary>
        private const string nameSt = "GET_LEVEL_2";

        public static List<ResponseModel> GetLevel2(DataRequest dataForRequest)
        {
            DbConnection dbCn = new DbConnection();
            List<ResponseModel> data = dbCn.GetListData<ResponseModel>(nameSt, dataForRequest);
            return data;
        }
    }
}
