/*
 * Handles a registration window. One button asks SmsController for a verification code for the
 * typed phone number. Two others submit the same five fields to UserController.Create or
 * UserController.Update. Both submit paths run the shared Verification method first and send
 * nothing if it fails, and each outcome is shown through TsTool.Ts.
 */
using TorteMex.Controllers;
using TorteMex.Extend;
using TorteMex.Tools;
using System;
using System.Windows;

namespace TorteMex.UI
{
    /// <summary>
    /// Interaction logic for Register.xaml
    /// </summary>
    public partial class Register : Window
    {
        public Register()
        {
            InitializeComponent();
        }

        private void Button_GetSmsCode_Click(object sender, RoutedEventArgs e)
        {
            string phone = TextBox_phone.Text;
            // The phone must be exactly 11 characters and pass StringExtend.IsNumber before a code
            // is requested; a 10-character entry, for example, is rejected locally.
            if (phone.Length != 11 || !StringExtend.IsNumber(phone))
            {
                TsTool.Ts("不是有效的11位手机号");
                return;
            }
            TsTool.Ts(SmsController.GetRegisterCode(phone).ResultValue());
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="account"></param>
        /// <param name="chineseName"></param>
        /// <param name="password"></param>
        /// <param name="phone"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        bool Verification(string account, string chineseName, string password, string phone, string code)
        {
            //验证手机号
            if (phone.Length != 11 || !StringExtend.IsNumber(phone))
            {
                // Checks run in a fixed order and stop at the first failure, each with its own
                // message: phone, account length of at least 6, account characters, password
                // length of at least 10, Chinese name length of at least 2, then the SMS code
                // through IsValidString.
                TsTool.Ts("不是有效的11位手机号");
                return false;
            }
            if (account.Length < 6 || !account.IsValidString())
            {
                TsTool.Ts("用户名不是有效字符，或长度少于6个字符！");
                return false;
            }
            if (!account.IsLetterOrNumber())
            {
                TsTool.Ts("用户名只是能全小字字母、全数字，或是小字字母和数字组合");
                return false;
            }
            if (password.Length < 10 || !password.IsValidString())
            {
                TsTool.Ts("密码不是有效字符，或长度少于10个字符！");
                return false;
            }
            if (!chineseName.IsValidString() || (chineseName.Length) < 2)
            {
                TsTool.Ts("中文名长度小于2，不是有效的中文名");
                return false;
            }
            if (!code.IsValidString())
            {
                TsTool.Ts("短信验证码不是有效字符！");
                return false;
            }
            return true;
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            String account = TextBox_Name.Text;
            string chineseName = TextBox_CName.Text;
            string password = TextBox_password.Text;
            string phone = TextBox_phone.Text;
            string code = TextBox_smscode.Text;
            if (!Verification(account, chineseName, password, phone, code))
            {
                return;
            }
            // Create and Update take identical inputs and validation; they differ only in which
            // controller method is called.
            TsTool.Ts(UserController.Create(account, chineseName, password, phone, code).ResultValue());
        }
        private void Button_Update_Click(object sender, RoutedEventArgs e)
        {
            String account = TextBox_Name.Text;
            string chineseName = TextBox_CName.Text;
            string password = TextBox_password.Text;
            string phone = TextBox_phone.Text;
            string code = TextBox_smscode.Text;
            if (!Verification(account, chineseName, password, phone, code))
            {
                return;
            }
            TsTool.Ts(UserController.Update(account, chineseName, password, phone, code).ResultValue());
        }
    }
}
