/*
 * Runs a sign-in window prefilled with the Revit user name. It validates the typed account and
 * password and requires the account to match that name. When the new MetaToken's Token is a valid
 * string, it stores the token in SignInHelper.CurrentMetaToken, which the project-administration
 * commands later read.
 */
using TorteMex.Extend;
using TorteMex.Model;
using TorteMex.Tools;
using System;
using System.Windows;

namespace TorteMex.UI
{
    /// <summary>
    /// Interaction logic for SignIn.xaml
    /// </summary>
    public partial class SignIn : Window
    {
        string RevitName = string.Empty;
        public SignIn(string revitName)
        {
            InitializeComponent();
            RevitName = revitName;
            TextBox_Name.Text = RevitName;
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            String account = TextBox_Name.Text;
            string password = TextBox_password.Text;
            if (!account.IsValidString())
            {
                TsTool.Ts("用户名不是有效字符！");
                return;
            }
            if (!password.IsValidString())
            {
                TsTool.Ts("密码不是有效字符！");
                return;
            }
            // A null revitName turns off the match check; otherwise a different account is refused
            // and the user is pointed to the user name in Revit's general options.
            if (RevitName != null && account != RevitName)
            {
                TsTool.Ts("输入的账号和Revit用户名不一致，请修改<文件-选项-常规-用户名>");
                return;
            }
            MetaToken metaToken = new MetaToken(account, password);
            // Success is judged only by the token string, and the window closes only on success.
            if (metaToken != null && metaToken.Token.IsValidString())
            {
                SignInHelper.CurrentMetaToken = metaToken;
                Close();
            }
            else
            {
                TsTool.Ts("账号或密码错误");
                return;
            }
        }
        private void Button_Out_Click(object sender, RoutedEventArgs e)
        {
            SignInHelper.OutCurrentMetaToken();
            this.Close();
        }
    }
}
