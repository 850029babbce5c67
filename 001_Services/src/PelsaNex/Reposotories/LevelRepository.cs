/*
 * Wraps the level stored procedures. The GetLevel methods return the list from
 * RequestRepository.Request unchanged. The FindOne methods turn a null or empty reply into null
 * and otherwise return only the first row.
 */
using PelsaNex.Models;
using PelsaNex.Repositories;
using System.Collections.Generic;

namespace PelsaNex.Reposotories
{
    public class LevelRepository
    {
        public static List<ResponseModel> GetLevel2(Level2GetRequest dataForRequest)
        {
            return RequestRepository.Request<ResponseModel>("MP_GET_LEVEL_2", dataForRequest);
        }

        public static List<ResponseModel> GetLevel3(Level3Request dataForRequest)
        {
            return RequestRepository.Request<ResponseModel>("MP_GET_LEVEL_3", dataForRequest);
        }

        public static List<ResponseModel> GetLevel4(Level4Request dataForRequest)
        {
            return RequestRepository.Request<ResponseModel>("MP_GET_LEVEL_4", dataForRequest);
        }

        /// <summary>
        /// Level 3 uses Level3Request for listing but Level3GetRequest here; level 4 follows the
        /// same split, so single and list lookups take different parameter objects.
        /// </summary>
        public static ResponseModel FindOneLevel3(Level3GetRequest dataForRequest)
        {
            List<ResponseModel> response = RequestRepository.Request<ResponseModel>("MP_FIND_ONE_LEVEL_3", dataForRequest);
            if(response == null || response.Count == 0)
            {
                return null;
            }
            return response[0];
        }

        public static ResponseModel FindOneLevel4(Level4GetRequest dataForRequest)
        {
            List<ResponseModel> response = RequestRepository.Request<ResponseModel>("MP_FIND_ONE_LEVEL_4", dataForRequest);
            if (response == null || response.Count == 0)
            {
                return null;
            }

            return response[0];
        }
    }
}
