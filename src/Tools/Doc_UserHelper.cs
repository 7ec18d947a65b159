/*
 * Fetches document-to-user assignment lists from the server for the signed-in user and turns them
 * into Doc_User lists. Each method makes one controller call with the cached sign-in token. When
 * the code is not 200 it shows the server's text in a message box and returns an empty list, so
 * callers can loop over the result without a failure check.
 */
using TorteMex.Controllers;
using TorteMex.Extend;
using TorteMex.Model;
using System.Collections.Generic;

namespace TorteMex.Tools
{
    public class Doc_UserHelper
    {
        /// <summary>
        /// 获取当前文档的所有人
        /// </summary>
        /// <param name="documentName"></param>
        /// <param name="documentVersion"></param>
        /// <returns></returns>
        public static List<Doc_User> GetCurrentDocMembers(string documentName, string documentVersion)
        {

            // Needs a signed-in session: with SignInHelper.CurrentMetaToken null, reading Token
            // throws before any request is made.
            ResultCLI resultCLI = Doc_ProjectAdminiController.GetDocMembers(SignInHelper.CurrentMetaToken.Token, documentName, documentVersion);
            string resultValue = resultCLI.ResultValue();
            // Any code other than 200 counts as failure, other 2xx codes included.
            if (resultCLI.code != 200)
            {
                TsTool.Ts(resultValue);
                return new List<Doc_User>();
            }
            return resultValue.ToDeserializeObject<List<Doc_User>>();

        }

        /// <summary>
        /// 获取项目管理员所管理的所有文档
        /// </summary>
        public static List<Doc_User> GetProjectAdministratorManageDocs()
        {
            // Same flow as GetCurrentDocMembers, with only the token sent.
            ResultCLI resultCLI = Doc_ProjectAdminiController.GetProjectAdministratorManageDocs(SignInHelper.CurrentMetaToken.Token);
            string resultValue = resultCLI.ResultValue();
            if (resultCLI.code != 200)
            {
                TsTool.Ts(resultValue);
                return new List<Doc_User>();
            }
            return resultValue.ToDeserializeObject<List<Doc_User>>();
        }

        /// <summary>
        /// 获取所有项目下的项目管理员
        /// </summary>
        /// <returns></returns>
        public static List<Doc_User> GetAllManageDoc()
        {
            ResultCLI resultCLI = Doc_SuperAdminiController.GetAllManageDoc(SignInHelper.CurrentMetaToken.Token);
            string resultValue = resultCLI.ResultValue();
            if (resultCLI.code != 200)
            {
                TsTool.Ts(resultValue);
                return new List<Doc_User>();
            }
            return resultValue.ToDeserializeObject<List<Doc_User>>();
        }


    }
}
