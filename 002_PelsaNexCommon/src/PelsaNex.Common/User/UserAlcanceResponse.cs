/*
 * A list of AlcanceEntity rows with an AlcanceGetRequest beside them; neither has a default, so
 * both start null.
 */
using System.Collections.Generic;

using PelsaNex.Entities.Country;
using PelsaNex.Models.User;

namespace PelsaNex.Entities.User
{
    public class UserAlcanceResponse
    {
        public List<AlcanceEntity> Alcances { get; set; }
        public AlcanceGetRequest Request { get; set; }
    }
}
