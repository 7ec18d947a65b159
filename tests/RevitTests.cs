/*
 * Tests the add-in inside Revit session objects built in code from a version string, a user name
 * and a central model path. The tests cover the startup command hooking central synchronization,
 * the ribbon built from the JSON button file, and the reading of user, version and central path.
 * The static state that the tests change is restored afterwards:
 * RevitInfoHelper.CurrentUIApplication and the button list that PV caches.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TorteMex.Commands;
using TorteMex.Controllers;
using TorteMex.Extend;
using TorteMex.Model;
using TorteMex.Tools;
using Xunit;

namespace TorteMex.Tests
{
    [Collection("Server")]
    public class RevitTests
    {
        private readonly ServerFixture server;

        public RevitTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void MemberSyncsThroughCommandUntilShutdown()
        {
            server.SignIn("member04");
            string token = server.SignIn("manager04").Token;
            Doc_SuperAdminiController.SelfHelpApplyProjectManager(token, "Hall", "2020");
            Doc_ProjectAdminiController.AddProjectMember(token, "Hall", "member04", "2020");
            // member04 signs in last, so the command runs with a member's token for Hall.
            server.SignIn("member04");

            UIControlledApplication session = new UIControlledApplication("2020");
            CommandStart start = new CommandStart();
            Assert.Equal(Result.Succeeded, start.OnStartup(session));
            List<string> seen = new List<string>();
            session.ControlledApplication.DocumentSynchronizingWithCentral += (sender, args) => seen.Add("syncing");
            session.ControlledApplication.DocumentSynchronizedWithCentral += (sender, args) => seen.Add("synced");
            UIApplication uiApp = new UIApplication(session, "member04", "rsn://revitserver/Hall.rvt");

            string message = string.Empty;
            // As a member of Hall, the command lets one sync through, and it raises syncing then
            // synced.
            Assert.Equal(Result.Succeeded, new SynchronizeNowCommand().Execute(new ExternalCommandData(uiApp), ref message, new ElementSet()));
            Assert.Equal(new[] { "syncing", "synced" }, seen);
            // The flag is false again once the command has returned.
            Assert.False(PV.IsCommandRun);
            // The sync went through the accelerator set in the settings file's RevitServerIP.
            Assert.Equal(PV.RevitServerIP, uiApp.Application.CurrentRevitServerAccelerator);

            // Once shut down, no handler of the add-in stands between Revit's own sync and central.
            Assert.Equal(Result.Succeeded, start.OnShutdown(session));
            seen.Clear();
            RevitCommandTool.RunSynchronize(uiApp);
            Assert.Equal(new[] { "syncing", "synced" }, seen);
        }

        [Fact]
        public void RibbonButtonsNameCommandsOfTheAddIn()
        {
            // The path climbs four folders from the test output to the repository's src folder.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "src", "CommConfigurationFile.json");
            List<CommConfiguration> buttons = CommandStart.ReadTxt(file).ToObj<List<CommConfiguration>>();
            Assert.Equal(6, buttons.Count);
            foreach (CommConfiguration button in buttons)
            {
                Assert.Equal("元协同", button.TabName);
                Assert.EndsWith(@"\TorteMex.dll", button.PushButtonAssemblyName);
                // GetType with true throws if the class is missing, so every button must name an
                // IExternalCommand in the add-in's assembly.
                Assert.True(typeof(IExternalCommand).IsAssignableFrom(typeof(CommandStart).Assembly.GetType(button.PushButtonClassName, true)));
            }

            // A tab that another add-in already made still gets the add-in's panels.
            UIControlledApplication session = new UIControlledApplication("2020");
            // The tab exists before the ribbon is built, so the build has to reuse it rather than
            // fail.
            session.CreateRibbonTab("元协同");
            string installed = @"C:\ProgramData\Autodesk\Revit\Addins\2020\TorteMex\CommConfigurationFile.json";
            // CreateRibbonByJson reads the button file from the add-in's install folder, so the
            // file is copied there.
            File.Copy(file, installed, true);
            try
            {
                // Under Mono the button step after the panel stops at WPF's ImageSource.
                Record.Exception(() => RibbonHelper.CreateRibbonByJson(session));
                // Record.Exception swallows the button failure so that the panel check still runs.
                Assert.Contains(session.Panels, a => a.TabName == "元协同" && a.Name == "管理");
            }
            finally
            {
                File.Delete(installed);
                // PV caches the parsed buttons in this private static field; setting it to null
                // keeps the copied file's list out of later tests.
                typeof(PV).GetField("commConfigurations", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        [Fact]
        public void RevitInfoReadsSessionAndCentralModel()
        {
            // From the version "2021.1", GetRevitVersionNumber yields "2021", the part before the
            // dot.
            UIApplication uiApp = new UIApplication(new UIControlledApplication("2021.1"), "member05", "rsn://revitserver/Tower.rvt");
            Document doc = uiApp.ActiveUIDocument.Document;
            Assert.Equal("revitserver", RevitInfoHelper.GetCentralServerPath(doc));
            Assert.Equal("Tower", RevitInfoHelper.GetServerFileNameWithoutExtension(doc));
            // The static application is saved and restored so that other tests keep the session
            // they set.
            UIApplication before = RevitInfoHelper.CurrentUIApplication;
            try
            {
                RevitInfoHelper.CurrentUIApplication = uiApp;
                Assert.Equal("member05", RevitInfoHelper.Name());
                Assert.Equal("2021", RevitInfoHelper.GetRevitVersionNumber());
            }
            finally
            {
                RevitInfoHelper.CurrentUIApplication = before;
            }
        }
    }
}
