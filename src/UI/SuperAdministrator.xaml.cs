/*
 * Backs the super-administrator window, which lists which account manages which document and Revit
 * version. Building the window loads all users and all assignments from the server into a static
 * user list and a collection of rows. Each row is a Manage_Doc whose Hide, Add and Revise commands
 * call the server and change that collection through the static window model. Closing the window
 * signs the user out.
 */
using TorteMex.Controllers;
using TorteMex.Extend;
using TorteMex.Model;
using TorteMex.Tools;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;

namespace TorteMex.UI
{
    /// <summary>
    /// SuperAdministrator.xaml 的交互逻辑
    /// </summary>
    public partial class SuperAdministrator : Window
    {
        /// <summary>
        /// Rows reach their list only through this static, so it points at the model of the most
        /// recently built window.
        /// </summary>
        public static WindowModel _WindowModel = null;

        /// <summary>
        /// Filled by WindowModel before any row is built, because each row's account list and
        /// tooltip read it.
        /// </summary>
        private static List<User> _AllUsers = new List<User>();

        public SuperAdministrator()
        {
            InitializeComponent();
            _WindowModel = new WindowModel();
            this.DataContext = _WindowModel;
        }

        /// <summary>
        /// Closing this window clears the token, so later server calls need a new sign-in.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            //退出登录
            SignInHelper.OutCurrentMetaToken();
        }


        public class WindowModel : BindableBase
        {
            private ObservableCollection<Manage_Doc> manage_Docs = new ObservableCollection<Manage_Doc>();

            public WindowModel()
            {
                // refresh is true, so each time the window opens the user list is reloaded before
                // the rows use it.
                _AllUsers = UserHelper.GetAllUsers(true);
                // On a failed request this is an empty list, which leads to the placeholder row
                // below.
                List<Doc_User> doc_Users = Doc_UserHelper.GetAllManageDoc();
                Manage_Docs = new ObservableCollection<Manage_Doc>();
                doc_Users.ForEach(a =>
                {
                    Manage_Docs.Add(new Manage_Doc(a.Account, a.DocumentName, a.DocumentVersion));
                });
                // With no assignments one placeholder row is added, so the list always has a row
                // for the last-row rule in ExecuteHideCommand to protect.
                if (Manage_Docs.Count == 0)
                {
                    string documentName = "文档名";
                    if (RevitInfoHelper.CurrentUIApplication != null)
                    {
                        // On a document that is not workshared this shows the central-path message
                        // and returns an empty name.
                        documentName = RevitInfoHelper.GetServerFileNameWithoutExtension();
                    }
                    string documentVersion = RevitInfoHelper.GetRevitVersionNumber();
                    // Falls back to "2020", which is in the fixed DocVersions list, when no Revit
                    // application is registered.
                    if (!documentVersion.IsValidString())
                    {
                        documentVersion = "2020";
                    }
                    Manage_Docs.Add(new Manage_Doc("用户名", documentName, documentVersion));
                }
            }


            public ObservableCollection<Manage_Doc> Manage_Docs
            {
                get { return manage_Docs; }
                // SetProperty raises a change notice, so replacing the collection rebinds the
                // list.
                set { SetProperty(ref manage_Docs, value); }
            }

        }

        public class Manage_Doc : BindableBase
        {
            private string manageName;
            /// <summary>
            /// 管理员账号
            /// </summary>
            public string ManageName
            {
                get { return manageName; }
                set { SetProperty(ref manageName, value); }
            }

            private List<string> manageNames;
            /// <summary>
            /// 选择的管理员账号
            /// </summary>
            public List<string> ManageNames
            {
                get { return manageNames; }
                set { SetProperty(ref manageNames, value); }
            }

            private List<string> docVersions;
            /// <summary>
            /// 选择的项目版本
            /// </summary>
            public List<string> DocVersions
            {
                get { return docVersions; }
                set { SetProperty(ref docVersions, value); }
            }

            private string manageNameTip;
            /// <summary>
            /// 账号提示
            /// </summary>
            public string ManageNameTip
            {
                get { return manageNameTip; }
                set { SetProperty(ref manageNameTip, value); }
            }

            private string docName;
            public string DocName
            {
                get { return docName; }
                set { SetProperty(ref docName, value); }
            }
            private string docVersion;
            public string DocVersion
            {
                get { return docVersion; }
                set { SetProperty(ref docVersion, value); }
            }

            /// <summary>
            /// 防止删除后 更新事件进行删除 造成麻烦 只能设置成false 再通过触发器去掉
            /// </summary>
            private bool isVisibility;
            public bool IsVisibility
            {
                get { return isVisibility; }
                set { SetProperty(ref isVisibility, value); }
            }

            /// <summary>
            /// 本地新增、尚未提交服务器的行，删除时不请求服务器
            /// </summary>
            private bool isLocal;

            /// <summary>
            /// Order matters: ManageName, DocVersion and DocName are set before
            /// SetMemberNameToolTip, which reads all three.
            /// </summary>
            public Manage_Doc(string manageName, string docName, string docVersion)
            {
                ManageName = manageName;
                DocVersion = docVersion;
                // Every row offers the same account choices, taken from the user list as it stands
                // when the row is built.
                ManageNames = _AllUsers.Select(a => a.Account).ToList();
                // The version choices are a fixed list and do not depend on the server data.
                DocVersions = new List<string>() { "2017", "2018", "2019", "2020", "2021", "2022" };
                DocName = docName;
                SetMemberNameToolTip();
                IsVisibility = true;
            }

            private DelegateCommand _hideCommand;
            public DelegateCommand HideCommand
            {
                get
                {
                    return _hideCommand ?? (_hideCommand = new DelegateCommand(ExecuteHideCommand));
                }
            }
            /// <summary>
            /// Removes the assignment on the server first and drops the row only on a 200 code, so
            /// a failed delete leaves the row in place. An unsaved local row is only dropped.
            /// </summary>
            private void ExecuteHideCommand()
            {
                try
                {
                    // The check counts rows in the static window model, so the window's last row
                    // cannot be deleted but can still be edited and revised.
                    if (_WindowModel.Manage_Docs.Count() == 1)
                    {
                        TsTool.Ts("最后一个只能修改，不能删除");
                        return;
                    }
                    bool isOk = TsTool.TsQuestion("是否删除 " + ManageName + " 对文档 " + DocName + "版本" + DocVersion + " 的管理权限？");
                    if (!isOk)
                    {
                        return;
                    }
                    // For an unsaved row a 200 result is built in place, so both kinds of row
                    // share the removal and message steps below.
                    ResultCLI resultCLI = isLocal ? new ResultCLI { code = 200, value = "已移除未提交的 " + ManageName } : Doc_SuperAdminiController.DeleteProjectAdministrator(SignInHelper.CurrentMetaToken.Token, DocName, ManageName, DocVersion);
                    if (resultCLI.code != 200)
                    {
                        TsTool.Ts(resultCLI.ResultValue());
                        return;
                    }
                    _WindowModel.Manage_Docs.Remove(this);
                    //放在解绑事件 卸载数据模板的触发器
                    IsVisibility = false;

                    // Shows the server's text, or the built message for a local row.
                    TsTool.Ts(resultCLI.ResultValue());
                }
                catch (Exception error)
                {
                    TsTool.Ts(error);
                }
            }

            private DelegateCommand _addCommand;
            public DelegateCommand AddCommand
            {
                get
                {
                    return _addCommand ?? (_addCommand = new DelegateCommand(ExecuteAddCommand));
                }
            }
            private void ExecuteAddCommand()
            {
                try
                {
                    // Prefers the open document's server name; when that is empty, as with no
                    // Revit application, the new row copies this row's DocName.
                    string serverPathFileName = RevitInfoHelper.GetServerFileNameWithoutExtension();
                    if (!serverPathFileName.IsValidString())
                    {
                        serverPathFileName = DocName;
                    }
                    // The copy keeps this row's account and version, is appended at the end, and
                    // stays local until Revise saves it.
                    _WindowModel.Manage_Docs.Add(new Manage_Doc(ManageName, serverPathFileName, DocVersion) { isLocal = true });
                }
                catch (Exception error)
                {
                    TsTool.Ts(error);
                }
            }

            private DelegateCommand _reviseCommand;
            public DelegateCommand ReviseCommand
            {
                get
                {
                    return _reviseCommand ?? (_reviseCommand = new DelegateCommand(ExecuteReviseCommand));
                }
            }
            private void ExecuteReviseCommand()
            {
                try
                {
                    // 暂不校验与当前打开文档名是否一致，另存为时名称可能不同
                    var documentName = Path.GetFileNameWithoutExtension(DocName);
                    // GetFileNameWithoutExtension has already removed one extension and any folder
                    // part, so "Tower.rvt" passes as "Tower", while "Tower.v2.rvt" becomes
                    // "Tower.v2" and is rejected for its dot.
                    if (documentName.Contains("/") || documentName.Contains("\\") || documentName.Contains("."))
                    {
                        TsTool.Ts("文档 " + documentName + " 名中不能包含\\/.等字符");
                        return;
                    }
                    bool isOk = TsTool.TsQuestion("是否修改或增加 " + ManageName + " 对文档 " + documentName + "版本:" + DocVersion + " 的管理权限？");
                    if (!isOk)
                    {
                        return;
                    }
                    // This request is sent for new and existing rows alike.
                    ResultCLI resultCLI = Doc_SuperAdminiController.AddProjectAdministrator(SignInHelper.CurrentMetaToken.Token, documentName, ManageName, DocVersion);
                    // 该行记下服务器保存的不带扩展名的文档名，删除时按此名
                    if (resultCLI.code == 200)
                    {
                        // A failed request leaves a new row local, so deleting it later skips the
                        // server.
                        isLocal = false;
                        DocName = documentName;
                    }
                    // The tooltip is rebuilt even on failure, because the account or version can
                    // have been changed through the bindings.
                    SetMemberNameToolTip();
                    TsTool.Ts(resultCLI.ResultValue());
                }
                catch (Exception error)
                {
                    TsTool.Ts(error);
                }
            }

            /// <summary>
            /// 设置提示
            /// </summary>
            private void SetMemberNameToolTip()
            {
                // Matches by exact account; an account that is not in the user list leaves the
                // Chinese name blank.
                User user = _AllUsers.FirstOrDefault(a => a.Account == ManageName);
                string UserChineseName = string.Empty;
                if (user != null)
                {
                    UserChineseName = user.ChineseName;
                }
                // For account "user1" missing from the list, document "Tower" and version "2020",
                // the tip reads 中文名：，归属于项目：Tower 版本：2020.
                ManageNameTip = "中文名：" + UserChineseName + "，归属于项目：" + DocName + " 版本：" + DocVersion;
            }
        }
    }
}
