/*
 * Uuid, Id and Email as System.String values, each null until set.
 */
using System;

namespace PelsaNex.Models
{
    public class UsuarioExternoModel
    {
          public String Uuid { get; set; }
        public String Id { get; set; }
        public String Email { get; set; }
    }
}
