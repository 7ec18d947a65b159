/*
 * Tests the account flow against the server process that ServerFixture starts: SMS-code
 * registration, sign-in and sign-out, changing a user, the About text, error results from GetTool,
 * and the string rules that registration relies on. ServerFixture.SignIn and the tests themselves
 * write the static SignInHelper.CurrentMetaToken, so helpers that take no token act for whichever
 * account was signed in last.
 */
using System.Linq;
using TorteMex.Controllers;
using TorteMex.Extend;
using TorteMex.Http;
using TorteMex.Model;
using TorteMex.Tools;
using Xunit;

namespace TorteMex.Tests
{
    /// <summary>
    /// Sharing the "Server" collection gives these classes one ServerFixture, and xUnit does not
    /// run tests of one collection in parallel.
    /// </summary>
    [Collection("Server")]
    public class AccountTests
    {
        private readonly ServerFixture server;

        public AccountTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void SignInKeepsTokenUntilSignOut()
        {
            MetaToken token = server.SignIn("signin01");
            Assert.True(token.Token.IsValidString());
            Assert.True(SignInHelper.Verify_SignIn("signin01"));

            SignInHelper.OutCurrentMetaToken();
            Assert.Null(SignInHelper.CurrentMetaToken);
            // The old token string fails on the server after sign-out, so signing out invalidates
            // the token and does not just clear it locally.
            Assert.NotEqual(200, UserController.GetUsersNoPassword(token.Token).code);
        }

        [Fact]
        public void WrongPasswordGivesNoToken()
        {
            // Registering signin02 first means the empty token below comes from the wrong
            // password, not from an unknown account.
            server.SignIn("signin02");
            Assert.Equal(string.Empty, new MetaToken("signin02", "wrongpassword").Token);
        }

        [Fact]
        public void RegisterWithSmsCodeThenChangeUser()
        {
            const string phone = "13700000001";
            Assert.Equal(200, SmsController.GetRegisterCode(phone).code);
            Assert.Equal(200, UserController.Create("register01", "李四", "firstpassword", phone, server.SmsCode(phone)).code);

            // Update needs a fresh code; SmsCode takes the last outbox line for the phone, so it
            // returns this newer code.
            SmsController.GetRegisterCode(phone);
            Assert.Equal(200, UserController.Update("register01", "李小四", "secondpassword", phone, server.SmsCode(phone)).code);
            // Signing in with the new password proves the password change took effect before the
            // listing checks the new name.
            SignInHelper.CurrentMetaToken = new MetaToken("register01", "secondpassword");
            Assert.Equal("李小四", UserHelper.GetAllUsers(true).Single(a => a.Account == "register01").ChineseName);
        }

        [Fact]
        public void WrongSmsCodeIsRefused()
        {
            const string phone = "13700000002";
            SmsController.GetRegisterCode(phone);
            // The wrong code is chosen to differ from the real one: if the server sent 000000,
            // then 000001 is used, otherwise 000000.
            string wrong = server.SmsCode(phone) == "000000" ? "000001" : "000000";
            Assert.NotEqual(200, UserController.Create("register02", "王五", "firstpassword", phone, wrong).code);
            Assert.NotEqual(200, UserController.Update(ServerFixture.SuperAdministrator, "王五", "firstpassword", phone, wrong).code);
        }

        [Fact]
        public void AboutComesFromServer()
        {
            // The fixture writes an empty About into the settings file, so this value has to come
            // from the server's --About argument.
            Assert.Equal(ServerFixture.About, PV.ConfigureFileInfo.About);
        }

        [Fact]
        public void GetToolAnswersErrorWhenServerFails()
        {
            // Nothing listens on loopback port 1, so the connection failure has to come back as a
            // ResultCLI with a non-200 code.
            ResultCLI down = GetTool.GetResponse("http://127.0.0.1:1/api/User/GetAbout", null).ToObj<ResultCLI>();
            Assert.NotEqual(200, down.code);
            ResultCLI missing = GetTool.GetResponse("http://" + PV.ServerIP + "/api/User/NoSuchCall", "token").ToObj<ResultCLI>();
            Assert.NotEqual(200, missing.code);
        }

        [Fact]
        public void RegisterRulesOfStringExtend()
        {
            // IsNumber accepts digits only, so a plus sign or a trailing newline fails.
            // IsLetterOrNumber accepts lowercase letters and digits, so an uppercase letter or an
            // underscore fails. Whitespace alone is not a valid string.
            Assert.True("13800000000".IsNumber());
            Assert.False("+8613800000".IsNumber());
            Assert.False("1380000000\n".IsNumber());
            Assert.True("abc123".IsLetterOrNumber());
            Assert.True("abcdef".IsLetterOrNumber());
            Assert.False("Abc123".IsLetterOrNumber());
            Assert.False("abc_12".IsLetterOrNumber());
            Assert.False(" \t".IsValidString());
        }
    }
}
