/*
 * Posts built-in Revit commands, such as synchronize with central, through the UI application.
 * When Revit reports that the command cannot be posted now, nothing happens and the caller is not
 * told.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using TorteMex.Tools;

namespace TorteMex.Tools
{
    public class RevitCommandTool
    {
        /// <summary>
        /// 通过命令的方式 调用程序的命令
        /// </summary>
        /// <param name="uiApp"></param>
        /// <param name="command"></param>
        public static void RunRevitCommand(UIApplication uiApp, PostableCommand command)
        {
            RevitCommandId revitCommandId = RevitCommandId.LookupPostableCommandId(command);
            if (uiApp.CanPostCommand(revitCommandId))
            {
                // Revit runs a posted command only after the current API call returns, so its
                // outcome is not known here.
                uiApp.PostCommand(revitCommandId);
            }
        }

        /// <summary>
        /// 命令：立即同步
        /// </summary>
        /// <param name="uiApp"></param>
        public static void RunSynchronizeNow(UIApplication uiApp)
        {
            RunRevitCommand(uiApp, PostableCommand.SynchronizeNow);
        }


        /// <summary>
        /// 命令： 同步
        /// </summary>
        /// <param name="uiApp"></param>
        public static void RunSynchronize(UIApplication uiApp)
        {
            RunRevitCommand(uiApp, PostableCommand.SynchronizeAndModifySettings);
        }


    }
}
