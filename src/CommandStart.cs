/*
 * Registers the add-in with Revit. At startup it stores the UI application in RevitInfoHelper,
 * builds the ribbon through RibbonHelper.CreateRibbonByJson, then hooks two central-model
 * synchronization events to handlers in EventsFunction. Shutdown detaches those same two handlers.
 * The class also carries a static text-file reader and a private handler that cancels a
 * synchronization.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using TorteMex.Tools;
using System.IO;

namespace TorteMex
{
    [Transaction(TransactionMode.Manual)]
    public class CommandStart : IExternalApplication
    {
        public Result OnStartup(UIControlledApplication application)
        {
            //在RevitInfoHelper中保存该程序集信息
            RevitInfoHelper.CurrentUIControlledApplication = application;
            // 在ribbon中添加通用项
            RibbonHelper.CreateRibbonByJson(application);

            // Handlers are attached only after the ribbon call returns, so an exception thrown
            // while building the ribbon leaves no event subscribed.
            AddEvents(application);
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            // Removal must name the same EventsFunction method groups that AddEvents used, or the
            // delegates would stay attached after shutdown.
            DownEvents(application);
            return Result.Succeeded;
        }

        private void AddEvents(UIControlledApplication application)
        {
            // 文档同步事件
            application.ControlledApplication.DocumentSynchronizingWithCentral += EventsFunction.DocumentSynchronizingWithCentral;
            //添加同步完毕事件
            application.ControlledApplication.DocumentSynchronizedWithCentral += EventsFunction.DocumentSynchronizedWithCentral;
        }

        private void DownEvents(UIControlledApplication application)
        {
            // 文档同步事件
            application.ControlledApplication.DocumentSynchronizingWithCentral -= EventsFunction.DocumentSynchronizingWithCentral;
            // 文档同步完成事件
            application.ControlledApplication.DocumentSynchronizedWithCentral -= EventsFunction.DocumentSynchronizedWithCentral;
        }

        /// <summary>
        /// 读取Txt文件内容
        /// </summary>
        /// <param name="txtPath">待读的Txt文件路径</param>
        /// <returns></returns>
        public static string ReadTxt(string txtPath)
        {
            string txtContent = "";
            // A missing path yields the empty string instead of an exception; read errors on a
            // file that does exist still propagate from File.ReadAllText.
            if (File.Exists(txtPath))
            {
                txtContent = File.ReadAllText(txtPath);
            }
            return txtContent;
        }

         /// <summary>
        /// 文档同步处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void DocumentSynchronizingWithCentral(object sender, DocumentSynchronizingWithCentralEventArgs args)
        {
            // Calls Cancel on the event arguments, which asks Revit to stop the synchronization
            // with central before it runs.
            args.Cancel();
        }
    }
}
