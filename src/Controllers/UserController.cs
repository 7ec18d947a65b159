using TorteMex.Model;

namespace TorteMex.Controllers
{
    public class UserController
    {
        /// <summary>
        /// 登录，成功时 value 为令牌
        /// </summary>
        public static ResultCLI GetToken(string account, string password) =>
            ServerApi.Get("User/GetToken", null, ("account", account), ("password", password));

        /// <summary>
        /// 注销令牌
        /// </summary>
        public static ResultCLI OutToken(string token) => ServerApi.Get("User/OutToken", token);

        public static ResultCLI GetUsersNoPassword(string token) => ServerApi.Get("User/GetUsersNoPassword", token);

        public static ResultCLI GetAbout() => ServerApi.Get("User/GetAbout", null);

        public static ResultCLI Create(string account, string chineseName, string password, string phone, string code) =>
            ServerApi.Get("User/Create", null, ("account", account), ("chineseName", chineseName), ("password", password), ("phone", phone), ("code", code));

        public static ResultCLI Update(string account, string chineseName, string password, string phone, string code) =>
            ServerApi.Get("User/Update", null, ("account", account), ("chineseName", chineseName), ("password", password), ("phone", phone), ("code", code));
    }
}
