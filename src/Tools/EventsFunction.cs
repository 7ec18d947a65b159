/*
 * Revit synchronize-with-central handlers that let a sync through only while PV.IsCommandRun is
 * true, and clear that flag both when a sync starts and when it ends.
 */
using Autodesk.Revit.DB.Events;
namespace TorteMex.Tools
{
    public class EventsFunction
    {


        /// <summary>
        /// 阻止直接点击同步命令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public static void DocumentSynchronizingWithCentral(object sender, DocumentSynchronizingWithCentralEventArgs args)
        {

            if (!PV.IsCommandRun)
            {
                args.Cancel();
                TsTool.Ts("Revit自有的同步命令已禁用，请在元协同命令中同步！");
            }
            // Cleared even after a cancel, so each time the flag is raised it allows one sync.
            PV.IsCommandRun = false;
        }

        public static void DocumentSynchronizedWithCentral(object sender, DocumentSynchronizedWithCentralEventArgs args)
        {
            PV.IsCommandRun = false;
        }
    }
}
