/*
 * Data holder for a user's email, account name, display name and mapped flag.
 */
namespace UserInfo
{
    public class Users
    {
        public string Email { get; set; }

        public string UserName { get; set; }

        public string DisplayName { get; set; }
        public bool isMapped { get; set; }

    }
}
