// Stand-in for TorteMex's back-end server: a small working replacement that answers every URL the
// add-in's controllers call with the ResultCLI JSON ({code, value}) that their callers read. It
// holds users, sign-in tokens, SMS codes, project administrators, document members and SeaFile
// libraries in memory for its lifetime. The SMS gateway and the SeaFile net-disk server are not
// reached: a code is appended to the outbox file and printed, and a library is only recorded.
// Settings (appsettings.json or the command line): About, SuperAdministrators (accounts, comma
// separated) and Outbox. Start: dotnet Server.dll --urls http://127.0.0.1:5080
using System.Security.Cryptography;

WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
WebApplication app = builder.Build();
string about = app.Configuration["About"] ?? "";
string outbox = app.Configuration["Outbox"] ?? "outbox.txt";
HashSet<string> superAdministrators = (app.Configuration["SuperAdministrators"] ?? "")
    .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToHashSet();

Dictionary<string, User> users = new();
Dictionary<string, string> tokens = new();      // token -> account
Dictionary<string, string> smsCodes = new();    // phone -> the last code sent
List<DocUser> managers = new();                 // project administrators
List<DocUser> members = new();                  // accounts that may sync a document
Dictionary<string, SortedSet<string>> libraries = new();
object gate = new();

object Ok(object value) => new { code = 200, value };
object Fail(string message) => new { code = 400, value = message };
IResult Locked(Func<object> answer)
{
    lock (gate)
    {
        return Results.Json(answer());
    }
}
IResult Signed(HttpRequest request, Func<string, object> answer) =>
    Locked(() => tokens.TryGetValue(request.Headers.Authorization.ToString(), out string caller) ? answer(caller) : Fail("未登录或登录已失效"));
IResult Super(HttpRequest request, Func<object> answer) =>
    Signed(request, caller => superAdministrators.Contains(caller) ? answer() : Fail("只有超级管理员可以操作"));
IResult Manager(HttpRequest request, string document, string version, Func<object> answer) =>
    Signed(request, caller => managers.Contains(new DocUser(caller, document, version)) ? answer() : Fail("您不是文档 " + document + " 版本 " + version + " 的项目管理员"));
bool CodeMatches(string phone, string code) => smsCodes.TryGetValue(phone, out string sent) && sent == code;
List<DocUser> MembersOf(string document, string version) =>
    members.Where(a => a.DocumentName == document && a.DocumentVersion == version).ToList();

app.MapGet("/api/Sms/GetRegisterCode", (string phone) => Locked(() =>
{
    string code = RandomNumberGenerator.GetInt32(1000000).ToString("D6");
    smsCodes[phone] = code;
    File.AppendAllText(outbox, phone + " " + code + Environment.NewLine);
    Console.WriteLine("SMS to " + phone + ": " + code);
    return Ok("验证码已发送至 " + phone);
}));

app.MapGet("/api/User/Create", (string account, string chineseName, string password, string phone, string code) => Locked(() =>
{
    if (!CodeMatches(phone, code))
    {
        return Fail("短信验证码错误");
    }
    if (users.ContainsKey(account))
    {
        return Fail("账号 " + account + " 已被使用");
    }
    users[account] = new User(account, chineseName, password, phone);
    return Ok("注册成功：" + account);
}));

app.MapGet("/api/User/Update", (string account, string chineseName, string password, string phone, string code) => Locked(() =>
{
    if (!CodeMatches(phone, code))
    {
        return Fail("短信验证码错误");
    }
    if (!users.ContainsKey(account))
    {
        return Fail("账号 " + account + " 不存在");
    }
    users[account] = new User(account, chineseName, password, phone);
    return Ok("修改成功：" + account);
}));

app.MapGet("/api/User/GetToken", (string account, string password) => Locked(() =>
{
    if (!users.TryGetValue(account, out User user) || user.Password != password)
    {
        return Fail("账号或密码错误");
    }
    string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
    tokens[token] = account;
    return Ok(token);
}));

app.MapGet("/api/User/OutToken", (HttpRequest request) =>
    Signed(request, caller =>
    {
        tokens.Remove(request.Headers.Authorization.ToString());
        return Ok("已退出登录：" + caller);
    }));

app.MapGet("/api/User/GetUsersNoPassword", (HttpRequest request) =>
    Signed(request, caller => Ok(users.Values.Select(a => new { a.Account, a.ChineseName, a.Phone }).ToList())));

app.MapGet("/api/User/GetAbout", () => Locked(() => Ok(about)));

app.MapGet("/api/Doc_SuperAdmini/GetAllManageDoc", (HttpRequest request) => Super(request, () => Ok(managers)));

app.MapGet("/api/Doc_SuperAdmini/AddProjectAdministrator", (HttpRequest request, string document, string manager, string version) => Super(request, () =>
{
    if (!users.ContainsKey(manager))
    {
        return Fail("账号 " + manager + " 未注册");
    }
    DocUser assignment = new(manager, document, version);
    if (!managers.Contains(assignment))
    {
        managers.Add(assignment);
    }
    return Ok(manager + " 是文档 " + document + " 版本 " + version + " 的项目管理员");
}));

app.MapGet("/api/Doc_SuperAdmini/DeleteProjectAdministrator", (HttpRequest request, string document, string manager, string version) => Super(request, () =>
    managers.Remove(new DocUser(manager, document, version))
        ? Ok("已删除 " + manager + " 对文档 " + document + " 版本 " + version + " 的管理权限")
        : Fail(manager + " 不是文档 " + document + " 版本 " + version + " 的项目管理员")));

app.MapGet("/api/Doc_SuperAdmini/SelfHelpApplyProjectManager", (HttpRequest request, string document, string version) => Signed(request, caller =>
{
    DocUser other = managers.FirstOrDefault(a => a.DocumentName == document && a.DocumentVersion == version && a.Account != caller);
    if (other != null)
    {
        return Fail("文档 " + document + " 版本 " + version + " 已有项目管理员 " + other.Account);
    }
    DocUser assignment = new(caller, document, version);
    if (!managers.Contains(assignment))
    {
        managers.Add(assignment);
    }
    return Ok("您已成为文档 " + document + " 版本 " + version + " 的项目经理");
}));

app.MapGet("/api/Doc_ProjectAdmini/GetProjectAdministratorManageDocs", (HttpRequest request) =>
    Signed(request, caller => Ok(managers.Where(a => a.Account == caller).ToList())));

app.MapGet("/api/Doc_ProjectAdmini/GetDocMembers", (HttpRequest request, string document, string version) =>
    Signed(request, caller => Ok(MembersOf(document, version))));

app.MapGet("/api/Doc_ProjectAdmini/AddProjectMember", (HttpRequest request, string document, string member, string version) => Manager(request, document, version, () =>
{
    if (!users.ContainsKey(member))
    {
        return Fail("账号 " + member + " 未注册");
    }
    DocUser assignment = new(member, document, version);
    if (!members.Contains(assignment))
    {
        members.Add(assignment);
    }
    return Ok(member + " 可以同步文档 " + document + " 版本 " + version);
}));

app.MapGet("/api/Doc_ProjectAdmini/DeleteProjectMember", (HttpRequest request, string document, string member, string version) => Manager(request, document, version, () =>
    members.Remove(new DocUser(member, document, version))
        ? Ok("已删除 " + member + " 对文档 " + document + " 版本 " + version + " 的同步权限")
        : Fail(member + " 不是文档 " + document + " 版本 " + version + " 的成员")));

app.MapGet("/api/Doc_ProjectAdmini/SeaFile_CreateShareLibraryAndUser", (HttpRequest request, string document, string version) => Manager(request, document, version, () =>
{
    string library = document + "_" + version;
    if (!libraries.TryGetValue(library, out SortedSet<string> accounts))
    {
        libraries[library] = accounts = new SortedSet<string>();
    }
    accounts.UnionWith(MembersOf(document, version).Select(a => a.Account));
    return Ok("网盘共享库 " + library + " 已就绪，成员账号：" + string.Join("、", accounts));
}));

app.Run();

record User(string Account, string ChineseName, string Password, string Phone);
record DocUser(string Account, string DocumentName, string DocumentVersion);
