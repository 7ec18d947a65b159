namespace TorteMex.Model
{
    /// <summary>
    /// 账号与文档（名称、Revit版本）的对应：项目管理员或项目成员
    /// </summary>
    public class Doc_User
    {
        public string Account { get; set; }
        public string DocumentName { get; set; }
        public string DocumentVersion { get; set; }
    }
}
