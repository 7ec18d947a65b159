// Stand-in for Revit as the host program, on the Revit API stand-in: it does what Revit does with
// an add-in and no more. It reads the .addin manifest, creates the application class it names and
// calls OnStartup, prints the ribbon's buttons, runs the command of the named button from the
// assembly and class that the button holds, then calls OnShutdown.
// Usage: RevitHost <manifest.addin> [button name] [Revit user name] [central model path]
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace RevitHost
{
    internal static class Program
    {
        /// <summary>
        /// The Revit version that this host stands for.
        /// </summary>
        private const string VersionNumber = "2020";

        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: RevitHost <manifest.addin> [button name] [Revit user name] [central model path]");
                return 2;
            }
            string manifest = Path.GetFullPath(args[0]);
            string buttonName = args.Length > 1 ? args[1] : null;
            string username = args.Length > 2 ? args[2] : Environment.UserName;
            string centralModelPath = args.Length > 3 ? args[3] : "rsn://localhost/Project.rvt";

            UIControlledApplication session = new UIControlledApplication(VersionNumber);
            List<IExternalApplication> applications = new List<IExternalApplication>();
            foreach (XElement addIn in XDocument.Load(manifest).Root.Elements("AddIn").Where(a => (string)a.Attribute("Type") == "Application"))
            {
                // A relative assembly path is taken from the manifest's folder.
                string assembly = Path.Combine(Path.GetDirectoryName(manifest), addIn.Element("Assembly").Value.Replace('\\', Path.DirectorySeparatorChar));
                IExternalApplication application = (IExternalApplication)Create(assembly, addIn.Element("FullClassName").Value);
                applications.Add(application);
                Console.WriteLine("OnStartup: " + Run(() => application.OnStartup(session)));
            }

            List<PushButtonData> buttons = session.Panels.SelectMany(a => a.Buttons).ToList();
            foreach (RibbonPanel panel in session.Panels)
            {
                Console.WriteLine(panel.TabName + " / " + panel.Name);
                foreach (PushButtonData button in panel.Buttons)
                {
                    Console.WriteLine("  " + button.Name + " (" + button.Text + "): " + button.ClassName);
                }
            }
            if (buttonName != null)
            {
                PushButtonData button = buttons.FirstOrDefault(a => a.Name == buttonName || a.Text == buttonName);
                if (button == null)
                {
                    Console.WriteLine("No button named " + buttonName);
                }
                else
                {
                    UIApplication uiApp = new UIApplication(session, username, centralModelPath);
                    Console.WriteLine(button.Name + ": " + Run(() =>
                    {
                        string message = string.Empty;
                        IExternalCommand command = (IExternalCommand)Create(button.AssemblyName, button.ClassName);
                        return command.Execute(new ExternalCommandData(uiApp), ref message, new ElementSet()) + " " + message;
                    }));
                }
            }

            foreach (IExternalApplication application in applications)
            {
                Console.WriteLine("OnShutdown: " + Run(() => application.OnShutdown(session)));
            }
            return 0;
        }

        private static object Create(string assemblyPath, string className)
        {
            return Assembly.LoadFrom(assemblyPath).CreateInstance(className, false);
        }

        /// <summary>
        /// Like Revit, an add-in's exception is reported and the session goes on.
        /// </summary>
        private static string Run(Func<object> call)
        {
            try
            {
                return call().ToString();
            }
            catch (Exception e)
            {
                return "failed: " + e.GetBaseException().Message;
            }
        }
    }
}
