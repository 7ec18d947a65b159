/*
 * Builds ribbon tabs, panels and push buttons from the command list in PV.CommConfigurations.
 * Entries are grouped first by TabName and then by PanelName. Each panel group gets one new panel,
 * and each entry in it becomes a button bound to its configured assembly and class. Failures are
 * shown in message boxes rather than thrown to Revit.
 */
using Autodesk.Revit.UI;
using TorteMex.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteMex.Tools
{
    public class RibbonHelper
    {
        /// <summary>
        /// 通过 配置文本 创建 功能区
        /// </summary>
        /// <param name="application"></param>
        public static void CreateRibbonByJson(UIControlledApplication application)
        {
            try
            {
                List<CommConfiguration> configurations = PV.CommConfigurations;
                // A missing or empty list leaves the ribbon untouched and shows no message.
                if (configurations == null || configurations.Count == 0)
                {
                    return;
                }

                // GroupBy keeps the order in which each key first appears, so tabs and panels
                // follow the order of the configuration file.
                var tabs = configurations.GroupBy(a => a.TabName);
                foreach (var tab in tabs)
                {
                    string tabKey = tab.Key;
                    // A tab that already exists (made by another add-in) throws; its panels are
                    // then added to that tab.
                    try
                    {
                        application.CreateRibbonTab(tabKey);
                    }
                    catch (Autodesk.Revit.Exceptions.ArgumentException)
                    {
                    }
                    var panels = tab.GroupBy(a => a.PanelName);
                    foreach (var panel in panels)
                    {
                        string panelKey = panel.Key;
                        // Entries that share a tab and a panel name land in one panel even when
                        // they are not next to each other in the file.
                        RibbonPanelAddItem(application.CreateRibbonPanel(tabKey, panelKey), panel.ToList());
                    }
                }
            }
            catch (Exception e)
            {
                // A failure outside a single button, such as a panel that cannot be created, also
                // stops all remaining tabs.
                TsTool.Ts(e);
            }
        }

        private static void RibbonPanelAddItem(RibbonPanel ribbonPanel, List<CommConfiguration> commConfigurations)
        {
            foreach (CommConfiguration configuration in commConfigurations)
            {
                // A failing entry only shows its text in a message, and the loop goes on with the
                // next button.
                try
                {
                    PushButtonData pushButtonData = new PushButtonData(configuration.PushButtonName, configuration.PushButtonText, configuration.PushButtonAssemblyName, configuration.PushButtonClassName)
                    {
                        ToolTip = configuration.PushButtonToolTip,
                        Image = ImageHelper.GetImageSource(configuration.PushButtonImage),
                        LargeImage = ImageHelper.GetImageSource(configuration.PushButtonLargeImage),
                        ToolTipImage = ImageHelper.GetImageSource(configuration.PushButtonToolTipImage),
                        LongDescription = configuration.PushButtonLongDescription
                    };
                    ribbonPanel.AddItem(pushButtonData);
                }
                catch
                {
                    TsTool.Ts(configuration.PushButtonText + " 命令注册失败");
                }
            }
        }
    }
}
