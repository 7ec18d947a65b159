/*
 * Runs one server process for the whole "Server" collection and lets the add-in find it through
 * the settings file. The constructor picks a free port, launches the server, writes the settings
 * and waits until GetAbout answers 200. The server writes SMS codes to the outbox file, and
 * SmsCode reads them back, so that SignIn can register each account once before signing it in.
 * Dispose ends the process.
 */
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TorteMex.Controllers;
using TorteMex.Extend;
using TorteMex.Http;
using TorteMex.Model;
using TorteMex.Tools;
using Xunit;

namespace TorteMex.Tests
{
    /// <summary>
    /// Starts the back-end stand-in (stubs/Server) on a free loopback port and writes the settings
    /// file that PV reads for Revit 2020, pointing ServerIP at it.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public const string SuperAdministrator = "admin001";
        public const string About = "元协同测试说明";
        public const string Password = "password123";

        private readonly Process server;
        /// <summary>
        /// Maps each registered account to its phone, so an account is registered only once per run
        /// and every account gets its own number.
        /// </summary>
        private readonly Dictionary<string, string> phones = new Dictionary<string, string>();
        public string Outbox { get; }

        public ServerFixture()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // The name of the folder above the output folder selects the server build of the same
            // configuration.
            string configuration = new DirectoryInfo(bin).Parent.Name;
            string serverDll = Path.GetFullPath(Path.Combine(bin, "..", "..", "..", "..", "stubs", "Server", "bin", configuration, "net10.0", "Server.dll"));
            Outbox = Path.Combine(bin, "outbox.txt");
            // Clearing the outbox keeps codes from an earlier run out of SmsCode.
            File.Delete(Outbox);
            // Binding to port 0 lets the system pick a free port, which is then released for the
            // server to take.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = Process.Start(new ProcessStartInfo("dotnet", "\"" + serverDll + "\" --urls http://127.0.0.1:" + port
                + " --Outbox \"" + Outbox + "\" --SuperAdministrators " + SuperAdministrator + " --About " + About) { UseShellExecute = false });

            // Under Mono the Windows path that PV reads is one file name in the working folder.
            RevitInfoHelper.CurrentUIControlledApplication = new UIControlledApplication("2020");
            File.WriteAllText(@"C:\ProgramData\Autodesk\Revit\Addins\2020\TorteMex\configurationFile.json",
                "{\"ServerIP\": \"127.0.0.1:" + port + "\", \"RevitServerIP\": \"127.0.0.1\", \"About\": \"\"}");
            string about = "http://127.0.0.1:" + port + "/api/User/GetAbout";
            // Polls up to 150 times, 200 ms apart, which is about 30 seconds. If the server never
            // answers, the constructor still returns and the tests fail later.
            for (int i = 0; i < 150 && GetTool.GetResponse(about, null).ToObj<ResultCLI>().code != 200; i++)
            {
                Thread.Sleep(200);
            }
        }

        public string SmsCode(string phone)
        {
            // Takes the newest outbox line that begins with the phone and a space, and returns its
            // second field. A line "13900000001 123456" gives "123456". With no such line, Last
            // throws.
            return File.ReadAllLines(Outbox).Last(a => a.StartsWith(phone + " ")).Split(' ')[1];
        }

        /// <summary>
        /// Registers the account once, as the Register window does, and signs it in as the SignIn
        /// window does.
        /// </summary>
        public MetaToken SignIn(string account)
        {
            if (!phones.ContainsKey(account))
            {
                // The number is "139" followed by the count plus one in eight digits, so the first
                // account gets 13900000001.
                string phone = "139" + (phones.Count + 1).ToString("D8");
                SmsController.GetRegisterCode(phone);
                Assert.Equal(200, UserController.Create(account, "测试用户", Password, phone, SmsCode(phone)).code);
                phones[account] = phone;
            }
            // Setting the static current token here makes the last SignIn decide whose token the
            // helpers use.
            return SignInHelper.CurrentMetaToken = new MetaToken(account, Password);
        }

        public void Dispose()
        {
            server.Kill();
        }
    }

    /// <summary>
    /// CollectionDefinition ties the name "Server" to ServerFixture, so xUnit creates one fixture
    /// for the three test classes and disposes it after they finish.
    /// </summary>
    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
