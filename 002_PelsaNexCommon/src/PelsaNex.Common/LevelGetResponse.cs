/*
 * Wraps one ResponseModel in Data, which stays null until it is assigned.
 */
namespace PelsaNex.Models
{
    public class LevelGetResponse
    {
        public ResponseModel Data { get; set; }
    }
}
