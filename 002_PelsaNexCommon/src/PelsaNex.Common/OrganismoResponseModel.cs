/*
 * One flat row of eight strings, each null until set; unlike the request model, Region, Provincia
 * and Municipio carry no ID prefix.
 */
using System;

namespace PelsaNex.Models
{
    public class OrganismoResponseModel
    {
        public String Id { get; set; }
        public String Nombre { get; set; }
        public String Abreviatura { get; set; }
        public String Region { get; set; }
        public String Provincia { get; set; }
        public String Municipio { get; set; }
        public String Alcance { get; set; }
        public String Nivel { get; set; }
    }
}
