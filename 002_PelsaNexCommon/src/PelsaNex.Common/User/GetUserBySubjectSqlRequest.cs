/*
 * Holds one Subject string, which stays null until set.
 */
namespace PelsaNex.Entities.User
{
    public class GetUserBySubjectSqlRequest
    {
        public string Subject { get; set; }
    }
}
