/*
 * Holds the single IDPais value, which stays null unless a caller sets it.
 */
using System;

namespace PelsaNex.Entities.Alcance
{
    public class AlcanceSearchStoredProcedure
    {
        public String IDPais { get; set; }
    }
}
