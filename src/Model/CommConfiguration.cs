namespace TorteMex.Model
{
    /// <summary>
    /// CommConfigurationFile.json 中的一个按钮
    /// </summary>
    public class CommConfiguration
    {
        public string TabName { get; set; }
        public string PanelName { get; set; }
        public string PushButtonName { get; set; }
        public string PushButtonText { get; set; }
        public string PushButtonAssemblyName { get; set; }
        public string PushButtonClassName { get; set; }
        public string PushButtonToolTip { get; set; }
        public string PushButtonImage { get; set; }
        public string PushButtonLargeImage { get; set; }
        public string PushButtonToolTipImage { get; set; }
        public string PushButtonLongDescription { get; set; }
    }
}
