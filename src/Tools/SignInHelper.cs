/*
 * Keeps the session token in a static property that every server call reads. It also opens the
 * sign-in window, and it clears the token on sign-out.
 */
using TorteMex.Extend;
using TorteMex.Model;
using TorteMex.UI;
using System.Windows;

namespace TorteMex.Tools
{
    public class SignInHelper
    {
        /// <summary>
        /// 缓存 
        /// </summary>
        public static MetaToken CurrentMetaToken { get; set; }

        /// <summary>
        /// 退出登录
        /// </summary>
        public static void OutCurrentMetaToken()
        {
            // The token object is told to sign out before the reference is dropped; with no
            // session this line does nothing.
            CurrentMetaToken?.OutToken();
            CurrentMetaToken = null;

        }

        /// <summary>
        /// 登入弹窗 模式
        /// </summary>
        /// <param name="revitName"></param>
        public static void ToSignInShowDialog(string revitName)
        {
            SignIn signIn = new SignIn(revitName);
            // ShowDialog blocks until the window closes, and Verify_SignIn relies on that to check
            // the token right after.
            signIn.ShowDialog();
        }

        /// <summary>
        /// 登入弹窗 非模式
        /// </summary>
        /// <param name="revitName"></param>
        public static void ToSignInShow(string revitName)
        {
            SignIn signIn = new SignIn(revitName);
            signIn.Show();
        }

        /// <summary>
        /// 验证登录
        /// </summary>
        /// <returns></returns>
        public static bool Verify_SignIn(string revitName)
        {
            // Returns true only when, after at most one dialog, CurrentMetaToken holds a valid
            // token; the dialog must set CurrentMetaToken for this to succeed.
            if (CurrentMetaToken == null || !CurrentMetaToken.Token.IsValidString())
            {
                ToSignInShowDialog(revitName);
            }
            if (CurrentMetaToken == null || !CurrentMetaToken.Token.IsValidString())
            {
                TsTool.Ts("账号、密码验证不通过！");
                return false;
            }
            return true;
        }
    }
}
