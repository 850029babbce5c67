/*
 * Lists AlcanceEntity rows for a country by passing its id, as a string, to MP_GET_ALCANCES
 * through RequestRepository, and returns the list unchanged.
 */
using PelsaNex.Entities.Alcance;
using PelsaNex.Repositories;
using System.Collections.Generic;

namespace PelsaNex.Reposotories
{
    public class AlcanceRepository
    {
        public static List<AlcanceEntity> GetListaAlcances(string idPais)
        {
            var procedure = new AlcanceSearchStoredProcedure
            {
                IDPais = idPais
            };
            return RequestRepository.Request<AlcanceEntity>("MP_GET_ALCANCES", procedure);
        }

    }
}
