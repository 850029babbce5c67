/*
 * Update input whose Archivo is a nullable Boolean that can be null, true or false, while the
 * other members are strings.
 */
using System;

namespace PelsaNex.Entities.Obligaciones
{
    public class UpdateObligacionRequest
    {
        public string IDObligacion { get; set; }
        public string IDNormaMatriz { get; set; }
        /// <summary>
        /// An unset Archivo reads as null, which is a state separate from false.
        /// </summary>
        public Boolean? Archivo { get; set; }
        public string Verificaciones { get; set; }
        public string Observaciones { get; set; }
    }
}
