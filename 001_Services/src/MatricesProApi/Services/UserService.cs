/*
 * Thin layer over UsuarioRepository for a user's per-country access rows and scope.
 * SetAccessToCountries and SyncAccessToCountries work as a pair: the first enables every country
 * in a list, then the second disables stored countries missing from it.
 */
using PelsaNex.Entities.Country;
using PelsaNex.Entities.User;
using PelsaNex.Models;
using PelsaNex.Repositories;
using System;
using System.Collections.Generic;
using System.Web;

namespace PelsaNex.Services
{
    public class UserService
    {
        public static UsuarioPaisEntity FindUserPais(string idUsuarioPais)
        {
            return Repositories.UsuarioRepository.FindUserPais(idUsuarioPais);
        }

        public static List<ActiveCountryEntity> SetAccessToCountries(string userId, List<string> countries)
        {
            List<ActiveCountryEntity> activeCountries = new List<ActiveCountryEntity>();
            // One SetCountryStatus call is made per list entry, so a country listed twice is
            // enabled twice and appears twice in the result.
            countries.ForEach(country =>
            {
                var status = UsuarioRepository.SetCountryStatus(userId, country, true);
                activeCountries.Add(new ActiveCountryEntity
                {
                    Country = country,
                    IDUsuarioPais = status.IDUsuarioPais.ToString()
                });
            });
            return activeCountries;
        }

        public static void SyncAccessToCountries(string userId, List<string> activeCountries)
        {
            var userCountries = UsuarioRepository.GetCountries(userId);
            userCountries.ForEach(country =>
            {
                // Matching uses the country name in Pais, while the update below is keyed by
                // IDPais.
                var exists = activeCountries.FindIndex(match => country.Pais.Equals(match)) != -1;
                // Rows already marked DeBaja are skipped, so only enabled countries that are
                // absent from the list get a disabling call.
                if (!exists && !country.DeBaja)
                {
                    UsuarioRepository.SetCountryStatus(userId, country.IDPais, false);
                }
            });
        }

        public static Boolean IsUserActive(String userId)
        {
            var countries = UsuarioRepository.GetUserStatus(userId);
            // With no status rows the user is inactive. Otherwise only the first row decides, by
            // an exact, case-sensitive comparison with "active".
            if (countries.Count == 0)
            {
                return false;
            }
            return "active".Equals(countries[0].Status);
        }

        /// <summary>
        /// idPlanta defaults to 0 when the caller gives no plant.
        /// </summary>
        public static List<AlcanceEntity> GetAlcance(int idUsuarioPais, int idPlanta = 0)
        {
            try
            {
                var list = UsuarioRepository.GetAlcance(idUsuarioPais, idPlanta);
                return list;
            }
            catch (Exception e)
            {
                throw;
            }
        }

        public static AlcanceEntity FindOneAlcance(int idPlantaMunicipio)
        {
            try
            {
                return UsuarioRepository.FindOneAlcance(idPlantaMunicipio);
            }
            catch (Exception e)
            {
                throw;
            }
        }

        public static UserEntity GetUserBySubject(string uuid)
        {
            return UsuarioRepository.GetUserBySubject(uuid);
        }
    }
}
