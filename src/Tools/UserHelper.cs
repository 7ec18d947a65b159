/*
 * Caches two server values in static fields for the life of the process: the full user list and
 * the about text. A failed request caches nothing, so the next call asks the server again.
 */
using TorteMex.Controllers;
using TorteMex.Extend;
using TorteMex.Model;
using System.Collections.Generic;

namespace TorteMex.Tools
{
    public class UserHelper
    {
        private static List<User> AllUsers;

        /// <summary>
        /// 获取全部用户信息
        /// </summary>
        /// <param name="refresh"></param>
        /// <returns></returns>
        public static List<User> GetAllUsers(bool refresh = false)
        {
            // refresh drops the cache first, so the call always goes to the server.
            if (refresh)
            {
                AllUsers = null;
            }
            if (AllUsers != null)
            {
                return AllUsers;
            }
            // Needs a signed-in token; a null CurrentMetaToken throws.
            ResultCLI resultCLI = UserController.GetUsersNoPassword(SignInHelper.CurrentMetaToken.Token);
            string resultValue = resultCLI.ResultValue();
            if (resultCLI.code != 200)
            {
                TsTool.Ts(resultValue);
                return new List<User>();
            }
            return AllUsers = resultValue.ToDeserializeObject<List<User>>();

        }


        private static string About;

        /// <summary>
        /// 获取软件更新信息
        /// </summary>
        /// <returns></returns>
        public static string GetAbout()
        {
            if (About != null)
            {
                return About;
            }
            ResultCLI resultCLI = UserController.GetAbout();
            if (resultCLI.code == 200)
            {
                return About = resultCLI.ResultValue();
            }
            // Any cached value has already been returned above, so About is still null here and a
            // failure yields null.
            return About;
        }
    }
}
