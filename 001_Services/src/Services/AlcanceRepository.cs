/*
 * Fetches the alcance list for one country by calling a stored procedure directly through
 * DbConnection, without going through RequestRepository.
 */
using System;
using System.Collections.Generic;
using PelsaNex.ConnectionDB;
using PelsaNex.Entities.User;
using PelsaNex.Entities.Alcance;

namespace PelsaNex.Reposotories
{
    public static class AlcanceRepository
    {
        public static List<PelsaNex.Entities.Alcance.AlcanceEntity> GetListaAlcances(string idPais)
        {
            // Decimal.Parse throws on a null or non-numeric id, so the country id must already be
            // a plain number.
            var storedProcedureModel = new AlcanceSearchStoredProcedure
            {
                IDPais = Decimal.Parse(idPais)
            };

            var repository = new DbConnection();
            var storedProcedureName = "MP_GET_ALCANCES";
            var resultProcedure = repository.ExecuteStoredProcedure(storedProcedureName, storedProcedureModel);
            // No empty-to-null mapping happens here, unlike in RequestRepository.
            var alcanceList = JsonHelper.Deserialize<List<PelsaNex.Entities.Alcance.AlcanceEntity>>(resultProcedure);

            return alcanceList;
        }
    }
}
