/*
 * A Status string with a list of ActiveCountryEntity that stays null until assigned.
 */
using System.Collections.Generic;
using PelsaNex.Entities.Country;

namespace PelsaNex.Entities.User
{
    public class UserStatus
    {
        public string Status { get; set; }
        public List<ActiveCountryEntity> Countries { get; set; }
    }
}
