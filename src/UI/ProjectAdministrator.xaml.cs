/*
 * Backs a project-administration window in which the signed-in account picks one of the documents
 * it manages, views that document's member accounts, and adds, edits or removes them through
 * server controllers. The window builds a WindowsModel and stores it in the static _WindowsModel,
 * which the nested Member_Doc and DocName rows reach back into to change the shared member list
 * and current document. The static _AllUsers list is loaded by the WindowsModel constructor and
 * must be filled before any Member_Doc is created, since each row takes its account list and
 * Chinese-name tooltip from it. Server calls take their token from SignInHelper.CurrentMetaToken.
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
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;

namespace TorteMex.UI
{
    /// <summary>
    /// 项管工具
    /// </summary>
    public partial class ProjectAdministrator : Window
    {
        /// <summary>
        /// Shared by every Member_Doc for its account list and tooltip lookup; it is replaced each
        /// time a WindowsModel is constructed.
        /// </summary>
        static List<User> _AllUsers = new List<User>();
        /// <summary>
        /// Assigned only after the WindowsModel constructor returns, so nothing run during that
        /// constructor may read it; the row commands read it later, at click time.
        /// </summary>
        public static WindowsModel _WindowsModel = null;

        public ProjectAdministrator()
        {
            InitializeComponent();
            // The model constructor performs the UserHelper and Doc_UserHelper loads right here,
            // before the DataContext is bound.
            _WindowsModel = new WindowsModel();
            this.DataContext = _WindowsModel;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Closing the window calls SignInHelper.OutCurrentMetaToken, the same call the sign-in
            // window's Out button makes.
            SignInHelper.OutCurrentMetaToken();
        }

        /// <summary>
        /// 该窗体的数据模型
        /// </summary>
        public class WindowsModel : BindableBase
        {
            /// <summary>
            /// 文档名字
            /// </summary>
            string currentDocName;
            /// <summary>
            /// 文档名字
            /// </summary>
            public string CurrentDocName
            {
                get { return currentDocName; }
                set { SetProperty(ref currentDocName, value); }
            }
            /// <summary>
            /// 当前与所有文档的版本
            /// </summary>
            string currentDocVersion;

            /// <summary>
            /// 当前与所有文档的版本
            /// </summary>
            public string CurrentDocVersion
            {
                get { return currentDocVersion; }
                set { SetProperty(ref currentDocVersion, value); }
            }

            /// <summary>
            /// 项目列表
            /// </summary>
            ObservableCollection<DocName> docNames = new ObservableCollection<DocName>();
            /// <summary>
            /// 项目列表
            /// </summary>
            public ObservableCollection<DocName> DocNames
            {
                get { return docNames; }
                set { SetProperty(ref docNames, value); }
            }

            /// <summary>
            /// 成员及项目列表
            /// </summary>
            ObservableCollection<Member_Doc> member_Docs = new ObservableCollection<Member_Doc>();
            /// <summary>
            /// 成员及项目列表
            /// </summary>
            public ObservableCollection<Member_Doc> Member_Docs
            {
                get { return member_Docs; }
                // The setter replaces the whole collection and raises a change notification;
                // DocName.ExecuteClickCommand relies on that when it swaps in a new member list.
                set { SetProperty(ref member_Docs, value); }
            }

            /// <summary>
            /// 构造函数
            /// </summary>
            public WindowsModel()
            {
                // 全部成员
                _AllUsers = UserHelper.GetAllUsers(true);
                // 获得该访问令牌账户管理的文档名字与版本数据
                List<Doc_User> doc_Users = Doc_UserHelper.GetProjectAdministratorManageDocs();
                DocNames = new ObservableCollection<DocName>();
                // One DocName per managed-document entry, in the order the helper returns them,
                // with no de-duplication.
                doc_Users.ForEach(a =>
                {
                    DocNames.Add(new DocName(a.DocumentName, a.DocumentVersion));
                });
                //当前文档，默认取第一个
                CurrentDocName = DocNames.FirstOrDefault()?.Name;
                // Defaults to the first document; with no managed documents the null-conditional
                // leaves both name and version null.
                CurrentDocVersion = DocNames.FirstOrDefault()?.Version;

                // With nothing to manage the constructor stops here, leaving Member_Docs as the
                // empty collection from its field initializer.
                if (CurrentDocName == null || CurrentDocVersion == null)
                {
                    return;
                }
                // 获取当前文档的成员授权
                List<Doc_User> docMembers = Doc_UserHelper.GetCurrentDocMembers(CurrentDocName, CurrentDocVersion);
                Member_Docs = new ObservableCollection<Member_Doc>();
                // Each Doc_User becomes one row; the Member_Doc constructor reads _AllUsers, which
                // was filled at the top of this constructor.
                docMembers.ForEach(a =>
                {
                    Member_Docs.Add(new Member_Doc(a.Account, a.DocumentName, a.DocumentVersion));
                });
                //如果该文档没有成员，填充一个默认的
                if (Member_Docs.Count == 0)
                {
                    // A placeholder row with the literal account 用户名 keeps the list from being
                    // empty, giving the user a row to edit and submit; it is not flagged local.
                    Member_Docs.Add(new Member_Doc("用户名", CurrentDocName, CurrentDocVersion));
                }
            }

            /// <summary>
            /// 添加SeaFile网盘
            /// </summary>
            DelegateCommand _AddSeaFileCommand;
            /// <summary>
            /// 添加SeaFile网盘
            /// </summary>
            public DelegateCommand AddSeaFileCommand =>
                _AddSeaFileCommand ?? (_AddSeaFileCommand = new DelegateCommand(ExecuteAddSeaFileCommand));

            void ExecuteAddSeaFileCommand()
            {
                try
                {
                    // Without a current document there is nothing to pass to the controller, so
                    // the command returns without a message.
                    if (CurrentDocName == null || CurrentDocVersion == null)
                    {
                        return;
                    }
                    //是否确认
                    if (!TsTool.TsQuestion("确定为项目 " + CurrentDocName + "添加网盘吗？"))
                    {
                        return;
                    }
                    // Shows whatever ResultValue gives for the controller result; a null
                    // CurrentMetaToken throws here and the catch below reports it.
                    TsTool.Ts(Doc_ProjectAdminiController.SeaFile_CreateShareLibraryAndUser(SignInHelper.CurrentMetaToken.Token, CurrentDocName, CurrentDocVersion).ResultValue());
                }
                catch (Exception ex)
                {
                    TsTool.Ts(ex);
                }
            }

            /// <summary>
            /// 自申报项目经理
            /// </summary>
            DelegateCommand _SelfHelpApplyProjectManagerCommand;
            /// <summary>
            /// 自申报项目经理
            /// </summary>
            public DelegateCommand SelfHelpApplyProjectManagerCommand =>
                _SelfHelpApplyProjectManagerCommand ?? (_SelfHelpApplyProjectManagerCommand = new DelegateCommand(ExecuteSelfHelpApplyProjectManagerCommand));

            void ExecuteSelfHelpApplyProjectManagerCommand()
            {
                try
                {
                    //获取Revit版本号
                    string revitV = RevitInfoHelper.GetRevitVersionNumber();
                    // A missing Revit version is reported, but a missing server file name just
                    // below returns silently.
                    if (!revitV.IsValidString())
                    {
                        TsTool.Ts("没有获取到当前REVIT版本号");
                        return;
                    }
                    //获取服务器模型名字
                    string serverFileName = RevitInfoHelper.GetServerFileNameWithoutExtension();
                    if (!serverFileName.IsValidString())
                    {
                        return;
                    }
                    //是否确认
                    if (!TsTool.TsQuestion("确定申请成为项目 " + serverFileName + " 版本：" + revitV + " 的项目经理吗？\r\n申请成功后，超管仍可取消您的项管权限！"))
                    {
                        return;
                    }
                    //请求并获取结果
                    ResultCLI result = Doc_SuperAdminiController.SelfHelpApplyProjectManager(SignInHelper.CurrentMetaToken.Token, serverFileName, revitV);
                    // The result text is shown for success and failure alike; only code 200
                    // changes the model.
                    TsTool.Ts(result.ResultValue());
                    //成功，则加载
                    if (result.code == 200)
                    {
                        // The new entry is appended to DocNames without becoming the current
                        // document, and the member list is left as it was; the list is not
                        // searched for an existing entry first.
                        DocNames.Add(new DocName(serverFileName, revitV));
                    }
                }
                catch (Exception ex)
                {
                    TsTool.Ts(ex);
                }
            }
        }

        /// <summary>
        /// 成员、与项目对象
        /// </summary>
        public class Member_Doc : BindableBase
        {
            /// <summary>
            /// 成员账号
            /// </summary>
            string memberName;
            /// <summary>
            /// 成员账号
            /// </summary>
            public string MemberName
            {
                get { return memberName; }
                // Editing the account through binding does not refresh the tooltip;
                // ExecuteReviseCommand recomputes it after submitting.
                set { SetProperty(ref memberName, value); }
            }

            /// <summary>
            /// 成员账号列表
            /// </summary>
            List<string> memberNames;
            /// <summary>
            /// 成员账号列表
            /// </summary>
            public List<string> MemberNames
            {
                get { return memberNames; }
                // A snapshot of every account in _AllUsers taken when the row was built; a later
                // reload of _AllUsers does not reach existing rows.
                set { SetProperty(ref memberNames, value); }
            }

            /// <summary>
            /// 项目名
            /// </summary>
            string docName;
            /// <summary>
            /// 项目名
            /// </summary>
            public string DocName
            {
                get { return docName; }
                set { SetProperty(ref docName, value); }
            }
            /// <summary>
            /// 中心模型版本号
            /// </summary>
            string docVersion;
            /// <summary>
            /// 中心模型版本号
            /// </summary>
            public string DocVersion
            {
                get { return docVersion; }
                set { SetProperty(ref docVersion, value); }
            }

            /// <summary>
            /// 成员提示信息
            /// </summary>
            string memberNameToolTip;
            /// <summary>
            /// 成员提示信息
            /// </summary>
            public string MemberNameToolTip
            {
                get { return memberNameToolTip; }
                set { SetProperty(ref memberNameToolTip, value); }
            }

            /// <summary>
            /// 可视性，动画终点时，设为False
            /// </summary>
            bool isVisibility;
            /// <summary>
            /// 可视性，动画终点时，设为False
            /// </summary>
            public bool IsVisibility
            {
                // Starts true in the constructor and is set false by ExecuteHideCommand only after
                // the row has already left Member_Docs.
                get { return isVisibility; }
                set { SetProperty(ref isVisibility, value); }
            }

            /// <summary>
            /// 本地新增、尚未提交服务器的行，删除时不请求服务器
            /// </summary>
            bool isLocal;

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="memberName"></param>
            /// <param name="docName"></param>
            /// <param name="docVersion"></param>
            public Member_Doc(string memberName, string docName,string docVersion)
            {
                // 设置成员账户
                MemberName = memberName;
                // 设置文档名
                DocName = docName;
                // 设置修订版本
                DocVersion = docVersion;
                // 该账户成员列表
                MemberNames = _AllUsers.Select(a => a.Account).ToList();
                //设置账号提示信息
                SetMemberNameToolTip();
                //设置可视性为True
                IsVisibility = true;
            }

            /// <summary>
            /// 删除项目成员控制项
            /// </summary>
            DelegateCommand _hideCommand;
            /// <summary>
            /// 删除项目成员控制项
            /// </summary>
            public DelegateCommand HideCommand =>
                _hideCommand ?? (_hideCommand = new DelegateCommand(ExecuteHideCommand));

            /// <summary>
            /// 执行删除
            /// </summary>
            void ExecuteHideCommand()
            {
                try
                {
                    //如果全部成员只有一个，就不删除，只覆盖
                    if (_WindowsModel.Member_Docs.Count() == 1)
                    {
                        // With a single row left, deletion is refused, so this command can never
                        // empty the list; the last row can only be edited and resubmitted.
                        TsTool.Ts("最后一个只能修改，不能删除");
                        return;
                    }
                    // 是否确定
                    if (!TsTool.TsQuestion("是否删除 " + MemberName + " 对文档 "+ DocName + "版本：" + DocVersion + " 的上传权限？"))
                    {
                        return;
                    }
                    // 服务器删除，未提交的本地行只从集合移除
                    ResultCLI result = isLocal ? new ResultCLI { code = 200, value = "已移除未提交的 " + MemberName } : Doc_ProjectAdminiController.DeleteProjectMember(SignInHelper.CurrentMetaToken.Token, DocName, MemberName, DocVersion);
                    // On any code other than 200 the row stays in the list and only the server
                    // message is shown.
                    if (result.code != 200)
                    {
                        TsTool.Ts(result.ResultValue());
                        return;
                    }
                    // 集合移除
                    _WindowsModel.Member_Docs.Remove(this);
                    // The flag is cleared after the removal, so it changes on an object that is no
                    // longer in the collection.
                    IsVisibility = false;
                    // 完成提示
                   TsTool.Ts(result.ResultValue());
                }
                catch(Exception ex)
                {
                    TsTool.Ts(ex);
                }
            }

            /// <summary>
            /// 增加项目成员控制项
            /// </summary>
            DelegateCommand _addCommand;
            /// <summary>
            /// 增加项目成员控制项
            /// </summary>
            public DelegateCommand AddCommand =>
                _addCommand ?? (_addCommand = new DelegateCommand(ExecuteAddCommand));

            /// <summary>
            /// 执行增加
            /// </summary>
            void ExecuteAddCommand()
            {
                try
                {
                    // The copy takes this row's account, document and version and is flagged local
                    // by the object initializer, which runs after the constructor. It reaches the
                    // server only when its own ReviseCommand succeeds. Example: Add on row
                    // (abc123, P, V1) appends a second local row (abc123, P, V1).
                    _WindowsModel.Member_Docs.Add(new Member_Doc(MemberName,DocName, DocVersion) { isLocal = true });
                }
                catch (Exception ex)
                {
                    TsTool.Ts(ex);
                }
            }

            /// <summary>
            /// 修订该行成员
            /// </summary>
            DelegateCommand _reviseCommand;
            /// <summary>
            /// 修订该行成员
            /// </summary>
            public DelegateCommand ReviseCommand =>
                _reviseCommand ?? (_reviseCommand = new DelegateCommand(ExecuteReviseCommand));
            /// <summary>
            /// 执行修订
            /// </summary>
            void ExecuteReviseCommand()
            {
                try
                {
                    // 是否确定
                    if (!TsTool.TsQuestion("是否增加 " + MemberName + " 对文档 " + DocName + " 版本：" + DocVersion + " 的同步权限？"))
                    {
                        return;
                    }
                    // 更新修订
                     ResultCLI result = Doc_ProjectAdminiController.AddProjectMember(SignInHelper.CurrentMetaToken.Token, DocName, MemberName, DocVersion);
                    // Submits the row's current MemberName, which may have been changed through
                    // binding. Only a 200 result clears the local flag, so after a failed submit
                    // the row can still be deleted without a server call.
                    if (result.code == 200)
                    {
                        isLocal = false;
                    }
                    // 完成提示
                    TsTool.Ts(result.ResultValue());
                    // 设置账户提示
                    SetMemberNameToolTip();
                }
                catch (Exception ex)
                {
                    TsTool.Ts(ex);
                }
            }

            /// <summary>
            /// 设置账号提示
            /// </summary>
            void SetMemberNameToolTip()
            {
                // Matches the account by exact string equality; an unknown or placeholder account
                // leaves the Chinese name empty. Example: MemberName abc123 on document P version
                // V1 with no matching user gives 中文名：，归属于项目：P 版本：V1.
                User user = _AllUsers.FirstOrDefault(a => a.Account == MemberName);
                string cname = string.Empty;
                if (user != null)
                {
                    cname = user.ChineseName;
                }
                MemberNameToolTip = "中文名：" + cname + "，归属于项目：" + DocName + " 版本：" + DocVersion;
            }
        }

        /// <summary>
        /// One selectable document entry; its ClickCommand makes it the current document of the
        /// shared _WindowsModel and reloads the member rows.
        /// </summary>
        public class DocName : BindableBase
        {
            /// <summary>
            /// 文档名字
            /// </summary>
            string name;
            /// <summary>
            /// 文档名字
            /// </summary>
            public string Name
            {
                get { return name; }
                set { SetProperty(ref name, value); }
            }
            /// <summary>
            /// 文档版本
            /// </summary>
            string version;
            /// <summary>
            /// 文档版本
            /// </summary>
            public string Version
            {
                get { return version; }
                set { SetProperty(ref version, value); }
            }

            public string DocTip
            {
                get { return docTip; }
                set { SetProperty(ref docTip, value); }
            }
            string docTip;

            public DocName (string name,string version)
            {
                Name = name;
                Version = version;
                // Uses the parameter name but the property Version; both hold the constructor
                // arguments at this point, so (P, V1) gives 文档名：P;版本V1.
                DocTip = "文档名：" + name + ";版本" + Version;
            }

            /// <summary>
            /// 更换项目
            /// </summary>
            DelegateCommand _clickCommand;
            /// <summary>
            /// 更换项目
            /// </summary>
            public DelegateCommand ClickCommand =>
                _clickCommand ?? (_clickCommand = new DelegateCommand(ExecuteClickCommand));

            void ExecuteClickCommand()
            {
                try
                {
                    //是否确认
                    if (!TsTool.TsQuestion("切换至项目 " + Name + " 版本：" + Version + "吗？"))
                    {
                        return;
                    }
                    // 获取该项目所有成员
                    List<Doc_User> docMembers = Doc_UserHelper.GetCurrentDocMembers(Name, Version);
                    // A new collection is assigned rather than the old one being cleared, and the
                    // setter's notification rebinds the view. The rows are built against the
                    // _AllUsers list loaded when the window opened.
                    ProjectAdministrator._WindowsModel.Member_Docs = new ObservableCollection<Member_Doc>();
                    docMembers.ForEach(a =>
                    {
                        ProjectAdministrator._WindowsModel.Member_Docs.Add(new Member_Doc(a.Account, a.DocumentName, a.DocumentVersion));
                    });
                    //设置当前的项目名和版本，供添加或修改时使用
                    ProjectAdministrator._WindowsModel.CurrentDocName = Name;
                    // These are the values that ExecuteAddSeaFileCommand and the placeholder row
                    // below use.
                    ProjectAdministrator._WindowsModel.CurrentDocVersion = Version;
                    //如果该文档没有成员，填充一个默认的
                    if (ProjectAdministrator._WindowsModel.Member_Docs.Count == 0)
                    {
                        // Same placeholder rule as the WindowsModel constructor, so switching to a
                        // document with no members still leaves one editable row.
                        ProjectAdministrator._WindowsModel.Member_Docs.Add(new Member_Doc("用户名", Name, Version));
                    }
                }
                catch (Exception ex)
                {
                    TsTool.Ts(ex);
                }
            }
        }
    }
}
