// Stand-in for the Revit API (RevitAPI.dll and RevitAPIUI.dll). Revit is a CAD host and is not
// rebuilt here: this holds only the types and members that TorteMex calls. Its state comes from
// its constructors (version number, user name, the open document's central model path); the ribbon
// calls record the tabs, panels and buttons made, and posting a sync command raises the session's
// sync events as Revit does. Button images are held as plain objects, so that the stand-in needs
// no WPF.
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode)
        {
        }
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class ArgumentException : Exception
    {
        public ArgumentException(string message) : base(message)
        {
        }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>
    /// Named by no call; a using directive needs the namespace to hold a type.
    /// </summary>
    public enum StructuralType { NonStructural }
}

namespace Autodesk.Revit.DB
{
    public class ElementSet
    {
    }

    public enum PostableCommand { SynchronizeNow, SynchronizeAndModifySettings }

    public class RevitCommandId
    {
        private RevitCommandId()
        {
        }

        public static RevitCommandId LookupPostableCommandId(PostableCommand command)
        {
            return new RevitCommandId();
        }
    }

    public class ModelPath
    {
        internal ModelPath(string userVisiblePath)
        {
            UserVisiblePath = userVisiblePath;
        }

        internal string UserVisiblePath { get; }

        /// <summary>
        /// The server of a path such as rsn://server/Model.rvt; empty for a plain file path.
        /// </summary>
        public string CentralServerPath
        {
            get
            {
                int start = UserVisiblePath.IndexOf("://", StringComparison.Ordinal);
                if (start < 0)
                {
                    return string.Empty;
                }
                string rest = UserVisiblePath.Substring(start + 3);
                int end = rest.IndexOf('/');
                return end < 0 ? rest : rest.Substring(0, end);
            }
        }
    }

    public static class ModelPathUtils
    {
        public static string ConvertModelPathToUserVisiblePath(ModelPath path)
        {
            return path.UserVisiblePath;
        }
    }

    public class Document
    {
        private readonly string centralModelPath;

        internal Document(string centralModelPath)
        {
            this.centralModelPath = centralModelPath;
        }

        /// <summary>
        /// Null for a document that is not workshared.
        /// </summary>
        public ModelPath GetWorksharingCentralModelPath()
        {
            return centralModelPath == null ? null : new ModelPath(centralModelPath);
        }
    }
}

namespace Autodesk.Revit.DB.Events
{
    public class DocumentSynchronizingWithCentralEventArgs : EventArgs
    {
        internal bool IsCancelled { get; private set; }

        public void Cancel()
        {
            IsCancelled = true;
        }
    }

    public class DocumentSynchronizedWithCentralEventArgs : EventArgs
    {
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public class ControlledApplication
    {
        internal ControlledApplication(string versionNumber)
        {
            VersionNumber = versionNumber;
        }

        public string VersionNumber { get; }

        public event EventHandler<DocumentSynchronizingWithCentralEventArgs> DocumentSynchronizingWithCentral;
        public event EventHandler<DocumentSynchronizedWithCentralEventArgs> DocumentSynchronizedWithCentral;

        /// <summary>
        /// Raises the syncing event and, unless a handler cancelled it, the synced event.
        /// </summary>
        internal void SynchronizeWithCentral(object sender)
        {
            DocumentSynchronizingWithCentralEventArgs args = new DocumentSynchronizingWithCentralEventArgs();
            DocumentSynchronizingWithCentral?.Invoke(sender, args);
            if (!args.IsCancelled)
            {
                DocumentSynchronizedWithCentral?.Invoke(sender, new DocumentSynchronizedWithCentralEventArgs());
            }
        }
    }

    public class Application
    {
        internal Application(ControlledApplication session, string username)
        {
            Session = session;
            Username = username;
        }

        internal ControlledApplication Session { get; }
        public string Username { get; }
        public string VersionNumber { get { return Session.VersionNumber; } }
        public string CurrentRevitServerAccelerator { get; set; }
    }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Succeeded, Failed, Cancelled }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application)
        {
            Application = application;
        }

        public UIApplication Application { get; }
    }

    public class PushButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className)
        {
            Name = name;
            Text = text;
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string Name { get; }
        public string Text { get; }
        public string AssemblyName { get; }
        public string ClassName { get; }
        public string ToolTip { get; set; }
        public object Image { get; set; }
        public object LargeImage { get; set; }
        public object ToolTipImage { get; set; }
        public string LongDescription { get; set; }
    }

    public class RibbonPanel
    {
        internal RibbonPanel(string tabName, string name)
        {
            TabName = tabName;
            Name = name;
        }

        public string TabName { get; }
        public string Name { get; }
        public List<PushButtonData> Buttons { get; } = new List<PushButtonData>();

        public void AddItem(PushButtonData itemData)
        {
            Buttons.Add(itemData);
        }
    }

    /// <summary>
    /// The session that Revit hands to an add-in's OnStartup and OnShutdown.
    /// </summary>
    public class UIControlledApplication
    {
        public UIControlledApplication(string versionNumber)
        {
            ControlledApplication = new ControlledApplication(versionNumber);
        }

        public ControlledApplication ControlledApplication { get; }
        public List<string> Tabs { get; } = new List<string>();
        public List<RibbonPanel> Panels { get; } = new List<RibbonPanel>();

        public void CreateRibbonTab(string tabName)
        {
            if (Tabs.Contains(tabName))
            {
                throw new Autodesk.Revit.Exceptions.ArgumentException("Tab " + tabName + " already exists.");
            }
            Tabs.Add(tabName);
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (!Tabs.Contains(tabName))
            {
                throw new ArgumentException("Tab " + tabName + " does not exist.");
            }
            RibbonPanel panel = new RibbonPanel(tabName, panelName);
            Panels.Add(panel);
            return panel;
        }
    }

    public class UIDocument
    {
        internal UIDocument(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }

    /// <summary>
    /// The same session as an external command sees it: the signed-in Revit user and the open
    /// document, whose central model is at centralModelPath (null when it is not workshared).
    /// </summary>
    public class UIApplication
    {
        public UIApplication(UIControlledApplication session, string username, string centralModelPath)
        {
            Application = new Application(session.ControlledApplication, username);
            ActiveUIDocument = new UIDocument(new Document(centralModelPath));
        }

        public Application Application { get; }
        public UIDocument ActiveUIDocument { get; }

        /// <summary>
        /// Only a workshared document can sync with its central model.
        /// </summary>
        public bool CanPostCommand(RevitCommandId commandId)
        {
            return ActiveUIDocument.Document.GetWorksharingCentralModelPath() != null;
        }

        /// <summary>
        /// Both postable commands are syncs with central.
        /// </summary>
        public void PostCommand(RevitCommandId commandId)
        {
            Application.Session.SynchronizeWithCentral(Application);
        }
    }
}
