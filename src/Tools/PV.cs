/*
 * Holds process-wide settings: a flag that gates syncs, and two JSON files under the add-in folder
 * for the running Revit version, each read once and cached in a static field. The server addresses
 * are read through the cached configuration, so reading them throws NullReferenceException when
 * the configuration file is missing.
 */
using TorteMex.Extend;
using TorteMex.Model;
using System.Collections.Generic;
using System.IO;

namespace TorteMex.Tools
{
    public class PV
    {
        public static bool IsCommandRun { get; set; }
        public static string ServerIP { get { return ConfigureFileInfo.ServerIP; } }
        public static string RevitServerIP { get { return ConfigureFileInfo.RevitServerIP; } }

        private static ConfigureInfo configureFileInfo;


        /// <summary>
        /// 获取配置配置文件
        /// </summary>
        public static ConfigureInfo ConfigureFileInfo
        {
            get
            {
                try
                {
                    if (configureFileInfo != null)
                    {
                        return configureFileInfo;
                    }
                    string version = RevitInfoHelper.GetRevitVersionNumber();
                    // With version "2020" this is the Addins\2020\TorteMex folder; with no Revit
                    // application registered the version is empty and that path segment is empty
                    // too.
                    string filePath = @"C:\ProgramData\Autodesk\Revit\Addins\" + version + @"\TorteMex\configurationFile.json";
                    if (!File.Exists(filePath))
                    {
                        // Nothing is cached here, so a later call looks for the file again.
                        return null;
                    }
                    configureFileInfo = File.ReadAllText(filePath, System.Text.Encoding.Default).ToObj<ConfigureInfo>();

                    // The server's about text replaces the file's value; GetAbout caches a
                    // successful result, so the second call does not repeat the request.
                    if (UserHelper.GetAbout() != null)
                    {
                        configureFileInfo.About = UserHelper.GetAbout();
                    }
                    return configureFileInfo;

                }
                catch
                {
                    // The object is cached before GetAbout runs, so a failure there still returns
                    // the parsed file, only without the about text.
                    return configureFileInfo;
                }
            }
        }


        private static List<CommConfiguration> commConfigurations;
        /// <summary>
        /// 获取配置配置文件
        /// </summary>
        public static List<CommConfiguration> CommConfigurations
        {
            get
            {
                try
                {
                    if (commConfigurations != null)
                    {
                        return commConfigurations;
                    }
                    string version = RevitInfoHelper.GetRevitVersionNumber();
                    string filePath = @"C:\ProgramData\Autodesk\Revit\Addins\" + version + @"\TorteMex\CommConfigurationFile.json";
                    if (!File.Exists(filePath))
                    {
                        return null;
                    }
                    return commConfigurations = File.ReadAllText(filePath, System.Text.Encoding.Default).ToObj<List<CommConfiguration>>();
                }
                catch
                {
                    return commConfigurations;
                }
            }
        }
    }
}
