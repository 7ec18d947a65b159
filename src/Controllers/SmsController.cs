using TorteMex.Model;

namespace TorteMex.Controllers
{
    public class SmsController
    {
        /// <summary>
        /// 向手机发送注册验证码
        /// </summary>
        public static ResultCLI GetRegisterCode(string phone) => ServerApi.Get("Sms/GetRegisterCode", null, ("phone", phone));
    }
}
