namespace TorteMex.Model
{
    /// <summary>
    /// configurationFile.json 的内容
    /// </summary>
    public class ConfigureInfo
    {
        public string ServerIP { get; set; }
        public string RevitServerIP { get; set; }
        public string About { get; set; }
    }
}
