/*
 * Carries three text identifiers or labels plus an integer Nivel, with no logic of its own.
 */
using System;

namespace PelsaNex.Entities.Alcance
{
    public class AlcanceEntity
    {
        public String IDAlcance { get; set; }
        public String IDPais { get; set; }
        public String Alcance { get; set; }
        public int Nivel { get; set; }
    }
}
