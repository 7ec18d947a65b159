/*
 * Reads facts from the running Revit session: the user name, the Revit version, and the central
 * model's server path and file name. Other code must set the static UIApplication and
 * UIControlledApplication properties; while they are null, the public readers return empty
 * strings. The server-name readers go from the central ModelPath to its user-visible path, then
 * take the file name and finally strip the extension.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.IO;
using System.Windows.Controls;

namespace TorteMex.Tools
{
    public class RevitInfoHelper
    {

        /// <summary>
        /// Set from outside; PV and the SuperAdministrator window read the version and the document
        /// name through these.
        /// </summary>
        public static UIApplication CurrentUIApplication { get; set; }
        public static UIControlledApplication CurrentUIControlledApplication { get; set; }

        /// <summary>
        /// 获取当前软件用户名
        /// </summary>
        /// <returns></returns>
        public static string Name()
        {
            if (CurrentUIApplication == null)
            {
                return string.Empty;
            }
            return CurrentUIApplication.Application.Username;
        }

        /// <summary>
        /// 通过 界面 设置权限服务器
        /// </summary>
        /// <param name="uiApp"></param>
        /// <param name="serverUrl"></param>
        public static void SetCurrentRevitServerAccelerator(UIApplication uiApp, string serverUrl)
        {
            if (uiApp.Application.CurrentRevitServerAccelerator != serverUrl)
            {
                uiApp.Application.CurrentRevitServerAccelerator = serverUrl;
            }
        }


        /// <summary>
        /// 中央文件服务器路径  可截取ip和name  比如：BIM 360://Project/Container.rvt
        /// </summary>
        /// <param name="doc"></param>
        /// <returns> </returns>
        public static string GetCentralServerPath(Document doc)
        {
            // 非工作共享文档没有中心文件路径
            return doc.GetWorksharingCentralModelPath()?.CentralServerPath ?? string.Empty;
        }


        /// <summary>
        ///  中央文件服务器路径 可截取ip和文档名  比如：rsn://server/容器.rvt
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static string GetCentralTotalServerPath(Document doc)
        {
            ModelPath centralModelPath = doc.GetWorksharingCentralModelPath();
            if (centralModelPath == null)
            {
                // This shows a message box, so any caller of the file-name readers can raise this
                // prompt on a document that is not workshared.
                TsTool.Ts("无法获取到中心文件路径，可能是由于没有保存到中心文件，请先保存");
                return string.Empty;
            }
            return ModelPathUtils.ConvertModelPathToUserVisiblePath(centralModelPath);
        }


        private static string GetServerPathFileName(Document doc)
        {
            return Path.GetFileName(GetCentralTotalServerPath(doc));
        }

        /// <summary>
        /// 获取服务器端文档名称
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static string GetServerFileNameWithoutExtension(Document doc)
        {
            return Path.GetFileNameWithoutExtension(GetServerPathFileName(doc));
        }
        /// <summary>
        /// 获取服务器端文档名称
        /// </summary>
        /// <returns></returns>
        public static string GetServerFileNameWithoutExtension()
        {
            if (CurrentUIApplication == null)
            {
                return string.Empty;
            }
            // Works on the document that is active in the UI, not on one passed in.
            UIDocument uIDocument = CurrentUIApplication.ActiveUIDocument;
            Document doc = uIDocument.Document;
            return GetServerFileNameWithoutExtension(doc);
        }
        /// <summary>
        /// 获取版本号
        /// </summary>
        /// <param name="uiapp"></param>
        /// <returns></returns>
        private static string GetRevitVersionNumber(UIControlledApplication uiapp)
        {
            string number = uiapp.ControlledApplication.VersionNumber;
            string revitNumber = "";
            // Keeps the first four characters of VersionNumber; for "2020" the result is "2020". A
            // value shorter than four characters throws IndexOutOfRangeException.
            for (int i = 0; i < 4; i++)
            {
                revitNumber += number[i].ToString();
            }
            return revitNumber;
        }

        /// <summary>
        /// 获取版本号
        /// </summary>
        /// <param name="uiapp"></param>
        /// <returns></returns>
        private static string GetRevitVersionNumber(UIApplication uiapp)
        {
            string number = uiapp.Application.VersionNumber;
            string revitNumber = "";
            // Same four-character cut as the UIControlledApplication overload.
            for (int i = 0; i < 4; i++)
            {
                revitNumber += number[i].ToString();
            }
            return revitNumber;
        }

        /// <summary>
        /// 获取版本号
        /// </summary>
        /// <returns></returns>
        public static string GetRevitVersionNumber()
        {
            // The UIApplication is preferred when both are set; with neither set the result is
            // empty, and PV then builds its paths without a version folder.
            if (CurrentUIApplication != null)
            {
                return GetRevitVersionNumber(CurrentUIApplication);
            }
            if (CurrentUIControlledApplication != null)
            {
                return GetRevitVersionNumber(CurrentUIControlledApplication);
            }
            return string.Empty;
        }


    }
}
