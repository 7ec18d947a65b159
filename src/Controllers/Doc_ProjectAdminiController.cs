using TorteMex.Model;

namespace TorteMex.Controllers
{
    /// <summary>
    /// 项目管理员：所管文档、文档成员（同步权限）、SeaFile 网盘
    /// </summary>
    public class Doc_ProjectAdminiController
    {
        public static ResultCLI GetDocMembers(string token, string document, string version) =>
            ServerApi.Get("Doc_ProjectAdmini/GetDocMembers", token, ("document", document), ("version", version));

        public static ResultCLI GetProjectAdministratorManageDocs(string token) =>
            ServerApi.Get("Doc_ProjectAdmini/GetProjectAdministratorManageDocs", token);

        public static ResultCLI AddProjectMember(string token, string document, string member, string version) =>
            ServerApi.Get("Doc_ProjectAdmini/AddProjectMember", token, ("document", document), ("member", member), ("version", version));

        public static ResultCLI DeleteProjectMember(string token, string document, string member, string version) =>
            ServerApi.Get("Doc_ProjectAdmini/DeleteProjectMember", token, ("document", document), ("member", member), ("version", version));

        public static ResultCLI SeaFile_CreateShareLibraryAndUser(string token, string document, string version) =>
            ServerApi.Get("Doc_ProjectAdmini/SeaFile_CreateShareLibraryAndUser", token, ("document", document), ("version", version));
    }
}
