/*
 * One row of string ids and labels with an int Niveles; each of Nivel2, Nivel3 and Nivel4 is
 * paired with a P-suffixed counterpart.
 */
namespace PelsaNex.Entities.Pais
{
    public class PaisEntity
    {
        public string IDPais { get; set; }
        public string Pais { get; set;}
        public string NombreCompleto { get; set;}
        public int Niveles { get; set; }
        public string Nivel2 { get; set; }
        public string Nivel3 { get; set; }
        public string Nivel4 { get; set; }
        public string Nivel2P { get; set; }
        public string Nivel3P { get; set; }
        public string Nivel4P { get; set; }
    }
}
