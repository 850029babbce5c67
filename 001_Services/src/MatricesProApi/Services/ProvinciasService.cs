/*
 * Fetches provinces for a country name and replaces each item's Id in place with
 * EncryptService.EncryptText's result before returning the list.
 */
using System.Collections.Generic;
using System.Web;
using PelsaNex.Models;

namespace PelsaNex.Services
{
    public class ProvinciasService
    {

        public static List<ResponseModel> GetLevel2(string nombrePais)
        {
            var list = Reposotories.ProvinciasRepository.GetLevel2(new DataRequest { NombrePais = nombrePais});
            list.ForEach(item => item.Id = EncryptService.EncryptText(item.Id));
            return list;
        }
    }
}
