/*
 * Passes a country id straight to AlcanceRepository and returns its alcance list unchanged, with
 * no validation or encryption at this layer.
 */
using PelsaNex.Entities;
using PelsaNex.Entities.Alcance;
using System.Collections.Generic;
using Ref = PelsaNex.Entities;
using PelsaNex.Reposotories;

namespace PelsaNex.Services
{
    public class AlcanceService
    {
        public static List<AlcanceEntity> GetListaAlcances(string idPais)
        {
            var alcanceEntityList = AlcanceRepository.GetListaAlcances(idPais);
            return alcanceEntityList;
        }
    }
}
