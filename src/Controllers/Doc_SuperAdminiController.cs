using TorteMex.Model;

namespace TorteMex.Controllers
{
    /// <summary>
    /// 超级管理员：哪个账号管理哪个文档和版本
    /// </summary>
    public class Doc_SuperAdminiController
    {
        public static ResultCLI GetAllManageDoc(string token) => ServerApi.Get("Doc_SuperAdmini/GetAllManageDoc", token);

        public static ResultCLI AddProjectAdministrator(string token, string document, string manager, string version) =>
            ServerApi.Get("Doc_SuperAdmini/AddProjectAdministrator", token, ("document", document), ("manager", manager), ("version", version));

        public static ResultCLI DeleteProjectAdministrator(string token, string document, string manager, string version) =>
            ServerApi.Get("Doc_SuperAdmini/DeleteProjectAdministrator", token, ("document", document), ("manager", manager), ("version", version));

        /// <summary>
        /// 自申报成为该文档和版本的项目经理
        /// </summary>
        public static ResultCLI SelfHelpApplyProjectManager(string token, string document, string version) =>
            ServerApi.Get("Doc_SuperAdmini/SelfHelpApplyProjectManager", token, ("document", document), ("version", version));
    }
}
