/*
 * The same five location ids as GetOrganismoSpRequest, held here as strings that stay null until
 * set.
 */
using System;

namespace PelsaNex.Models
{
    public class OrganismoRequestModel
    {
        public String IDAlcance { get; set; }
        public String IDPais { get; set; }
        public String IDRegion { get; set; }
        public String IDProvincia { get; set; }
        public String IDMunicipio { get; set; }
    }
}
