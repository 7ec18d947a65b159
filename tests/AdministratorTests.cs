/*
 * Tests the two tiers of document rights: the super administrator assigning project
 * administrators, and a project administrator adding and removing members and creating the shared
 * library. Each test signs in the other accounts first and the acting account last, because SignIn
 * leaves the last token current. Assignments are matched on account, document name and version
 * "2020".
 */
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;
using TorteMex.Controllers;
using TorteMex.Model;
using TorteMex.Tools;
using Xunit;

namespace TorteMex.Tests
{
    [Collection("Server")]
    public class AdministratorTests
    {
        private readonly ServerFixture server;

        public AdministratorTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// A row for the same account and document under another version does not count.
        /// </summary>
        private static bool Holds(List<Doc_User> list, string account, string document)
        {
            return list.Any(a => a.Account == account && a.DocumentName == document && a.DocumentVersion == "2020");
        }

        [Fact]
        public void SuperAdministratorListsAddsAndDeletes()
        {
            server.SignIn("manager01");
            string token = server.SignIn(ServerFixture.SuperAdministrator).Token;

            Assert.Equal(200, Doc_SuperAdminiController.AddProjectAdministrator(token, "Tower", "manager01", "2020").code);
            // Adding the same assignment twice still answers 200, and Assert.Single shows that
            // only one row results.
            Assert.Equal(200, Doc_SuperAdminiController.AddProjectAdministrator(token, "Tower", "manager01", "2020").code);
            Assert.Single(Doc_UserHelper.GetAllManageDoc(), a => a.Account == "manager01" && a.DocumentName == "Tower");

            Assert.Equal(200, Doc_SuperAdminiController.DeleteProjectAdministrator(token, "Tower", "manager01", "2020").code);
            Assert.False(Holds(Doc_UserHelper.GetAllManageDoc(), "manager01", "Tower"));
        }

        [Fact]
        public void OnlySuperAdministratorsManageAssignments()
        {
            string token = server.SignIn("manager02").Token;
            // manager02 holds no super administrator right, so both the listing and the add are
            // refused.
            Assert.NotEqual(200, Doc_SuperAdminiController.GetAllManageDoc(token).code);
            Assert.NotEqual(200, Doc_SuperAdminiController.AddProjectAdministrator(token, "Tower", "manager02", "2020").code);
        }

        [Fact]
        public void ProjectAdministratorManagesMembersAndNetDisk()
        {
            server.SignIn("member03");
            string token = server.SignIn("manager03").Token;
            // The window applies for the document open in Revit.
            RevitInfoHelper.CurrentUIApplication = new UIApplication(new UIControlledApplication("2020"), "manager03", "rsn://revitserver/Bridge.rvt");
            string document = RevitInfoHelper.GetServerFileNameWithoutExtension();
            // The applicant becomes project administrator of the open document for the session's
            // version number, here "2020".
            Assert.Equal(200, Doc_SuperAdminiController.SelfHelpApplyProjectManager(token, document, RevitInfoHelper.GetRevitVersionNumber()).code);
            Assert.True(Holds(Doc_UserHelper.GetProjectAdministratorManageDocs(), "manager03", "Bridge"));

            Assert.Equal(200, Doc_ProjectAdminiController.AddProjectMember(token, "Bridge", "member03", "2020").code);
            Assert.True(Holds(Doc_UserHelper.GetCurrentDocMembers("Bridge", "2020"), "member03", "Bridge"));
            ResultCLI library = Doc_ProjectAdminiController.SeaFile_CreateShareLibraryAndUser(token, "Bridge", "2020");
            Assert.Equal(200, library.code);
            // The library result text names the member that was just added.
            Assert.Contains("member03", library.ResultValue());

            Assert.Equal(200, Doc_ProjectAdminiController.DeleteProjectMember(token, "Bridge", "member03", "2020").code);
            // The list is empty after the delete, so the project administrator is not counted as a
            // member.
            Assert.Empty(Doc_UserHelper.GetCurrentDocMembers("Bridge", "2020"));
        }
    }
}
