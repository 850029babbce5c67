/*
 * Looks up the places below a country by passing the country name and the upper-level names to
 * MunicipioRepository. Before returning the list, it replaces each item's Id with its encrypted
 * form.
 */
using PelsaNex.Models;
using System.Collections.Generic;

namespace PelsaNex.Services
{
    public class MunicipioService
    {
        public static List<ResponseModel> GetLevel3(string nombrePais, string level2)
        {
            List<ResponseModel> list = MunicipioRepository.GetLevel3(new DataRequest {
                NombreLevel2 = level2,
                NombrePais = nombrePais
            });

            // The list leaves this method only after its ids have been encrypted.
            EncrytedId(ref list);

            return list;
        }

        public static List<ResponseModel> GetLevel4(string nombrePais, string level2, string level3)
        {
            List<ResponseModel> list = MunicipioRepository.GetLevel4(new DataRequest
            {
                NombreLevel2 = level2,
                NombrePais = nombrePais,
                NombreLevel3 = level3
            });

            EncrytedId(ref list);

            return list;
        }

        private static void EncrytedId(ref List<ResponseModel> list)
        {
            // Ids are overwritten in place on the same items, so the list the caller receives
            // holds only encrypted ids.
            list.ForEach(item => item.Id = EncryptService.EncryptText(item.Id));
        }
    }
}
