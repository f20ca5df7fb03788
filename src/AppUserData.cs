using LorraRo.Core.Model;

namespace LorraRo.Core.Model
{
    public class UserDetail
    {
        public string LorraRoIDEmail { get; set; } = "";
    }
}

namespace LorraRo
{
    /// <summary>
    /// The signed-in user, as the app sets it.
    /// </summary>
    public static class AppUserData
    {
        public static UserDetail CurrentUserDetail { get; set; } = new UserDetail();
    }
}
