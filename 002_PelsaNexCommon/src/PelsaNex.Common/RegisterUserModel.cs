/*
 * Five string properties, all named in lower snake_case rather than PascalCase, each null until
 * set.
 */
namespace PelsaNex.Models
{
    public class RegisterUserModel
    {
        public string user_id { get; set; }
        public string email { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string uuid { get; set; }
    }
}
