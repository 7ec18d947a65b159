using TorteMex.Controllers;

namespace TorteMex.Model
{
    /// <summary>
    /// 登录令牌：构造时向服务器登录，服务器拒绝时 Token 为空
    /// </summary>
    public class MetaToken
    {
        public string Token { get; }

        public MetaToken(string account, string password)
        {
            ResultCLI resultCLI = UserController.GetToken(account, password);
            Token = resultCLI.code == 200 ? resultCLI.ResultValue() : string.Empty;
        }

        /// <summary>
        /// 在服务器注销该令牌
        /// </summary>
        public void OutToken()
        {
            UserController.OutToken(Token);
        }
    }
}
