/*
 * Wraps LevelRepository lookups for levels 2, 3 and 4 of a country's hierarchy, turning string ids
 * into the repository's request objects. List methods return the children of a parent level, and
 * FindOne methods return one row or null.
 */
using PelsaNex.Models;
using PelsaNex.Reposotories;
using System.Collections.Generic;
using System.Web;

namespace PelsaNex.Services
{
    public class LevelService
    {
        public static List<ResponseModel> GetLevel2(string idPais)
        {
            // Only IDPais is set, so no IDNivel2 filter is sent; FindOneLevel2 reuses this query
            // with one.
            var list = LevelRepository.GetLevel2(new Level2GetRequest { IDPais = idPais });
            return list;
        }

        public static List<ResponseModel> GetLevel3(string idPais, string idNivel2)
        {
            // int.Parse throws FormatException on a non-numeric idNivel2 before the repository is
            // called.
            var list = LevelRepository.GetLevel3(new Level3Request()
            {
                IDPais = idPais,
                IDNivel2 = int.Parse(idNivel2)
            });
            return list;
        }

        public static List<ResponseModel> GetLevel4(string idPais, string idNivel3)
        {
            // Here the country id is also parsed to int, so idPais must be numeric too.
            var list = LevelRepository.GetLevel4(new Level4Request()
            {
                IDPais = int.Parse(idPais),
                IDNivel3 = int.Parse(idNivel3)
            });
            return list;
        }
        public static ResponseModel FindOneLevel2(string idPais, int idNivel2)
        {
            var list = LevelRepository.GetLevel2(new Level2GetRequest()
            {
                IDPais = idPais,
                IDNivel2 = idNivel2
            });
            // A null or empty result gives null; if several rows come back, only the first is
            // returned.
            if (list == null || list.Count == 0) return null;
            return list[0];
        }
        public static ResponseModel FindOneLevel3(string idPais, int idNivel3)
        {
            var result = LevelRepository.FindOneLevel3(new Level3GetRequest()
            {
                IDPais = idPais,
                IDNivel3 = idNivel3
            });
            return result;
        }
        public static ResponseModel FindOneLevel4(string idPais, int idNivel4)
        {
            var result = LevelRepository.FindOneLevel4(new Level4GetRequest()
            {
                IDPais = idPais,
                IDNivel4 = idNivel4
            });
            return result;
        }
    }
}
