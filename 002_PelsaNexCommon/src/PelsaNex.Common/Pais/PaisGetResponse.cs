/*
 * Wraps a single PaisEntity in Data, which stays null until it is assigned.
 */
using PelsaNex.Entities.Pais;

namespace PelsaNex.Models.Pais
{
    public class PaisGetResponse
    {
        public PaisEntity Data { get; set; }
    }
}
