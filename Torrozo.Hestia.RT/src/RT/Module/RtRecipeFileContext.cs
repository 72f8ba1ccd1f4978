/*
 * Builds the recipe-editor definition XML from RecipeFormat.xml, shaped by the current system
 * configuration. It also lists a chamber's recipe files and forwards messages to the event system.
 * GetRecipeDefiniton loads the file into memory and, under a zh-cn culture, swaps matching
 * DisplayName attributes for Chinese text. It then reads SC settings to set Max limits and relabel
 * gas-line steps, and removes Step or Item elements for hardware features that are turned off.
 * GetRecipeTemplate calls it and returns only the TableRecipeData element, with default attribute
 * values filled in from configuration. GetRecipes walks the chamber's recipe folder, and the Post
 * methods pass messages to EV with the fixed source "System".
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Torrozo.Common.Util;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.RecipeCenter;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.RT.Event;
using Torrozo.Hestia.RT.Properties;
using System.IO;

namespace Torrozo.RT.Module
{
    /// <summary>
    /// Recipe接口实现类
    /// </summary>
    class RtRecipeFileContext : IRecipeFileContext
    {
        /// <summary>
        /// Maps English DisplayName text to Chinese. A lookup hits only on an exact key with the
        /// default case-sensitive comparer, so text that is not a key is left as it is. The map is
        /// used only when the resource culture is zh-cn.
        /// </summary>
        private Dictionary<string, string> _dicDisplayName = new Dictionary<string, string>
        {
            {"StepInfo", "步骤信息"},
            {"Set", "设置"},
            {"No.", "步数"},
            {"Name", "名称"},
            {"Loop", "循环"},
            {"Loop 10", "循环 10"},
            {"Loop End", "循环结束"},
            {"Step Mode", "步骤结束模式"},
            {"Step Time Mode", "按步骤设定时间"},
            {"RF Time Mode", "按射频时间"},
            {"Step Time", "步骤时间"},
            {"Chamber Pressure Setting", "压力设定"},
            {"Chamber Pressure", "腔体压力"},
            {"ValveMode", "球阀模式"},
            {"Pressure", "压力模式"},
            {"Position", "位置模式"},
            {"Valve Position", "蝶阀位置"},
            {"TV Mode", "蝶阀模式"},
            {"TV Position", "蝶阀位置值"},
            {"TV Pressure", "蝶阀压力"},
            {"Boost Pressure", "罗茨泵压力"},
            {"RF Setting", "射频设置"},
            {"RF", "射频"},
            {"RF Time", "射频时间"},
            {"RFMode", "射频模式"},
            {"Match Mode", "匹配器模式"},
            {"Continuous", "持续模式"},
            {"Pulsing", "脉冲模式"},
            {"Pulsing Frequency", "脉冲频率"},
            {"Pulsing Duty", "脉冲频次Duty"},
            {"RFPower", "射频功率"},
            {"GasFlow", "气体流量设置"},
            {"MFC", "气流"}
        };

        /// <summary>
        /// 获取RecipeForamt.xml配置文件内容
        /// </summary>
        /// <returns>XML字符串</returns>
        public string GetRecipeDefiniton(string chamberId)
        {
            // Any exception in the steps below is logged and turned into an empty string;
            // GetRecipeTemplate treats that empty string as failure. Such exceptions include a
            // missing or malformed file, a failed config read or a bad cast.
            try
            {
                // The path is joined with a literal backslash rather than Path.Combine.
                var path = PathManager.GetCfgDir() + "\\" + "RecipeFormat.xml";
                var doc = new XmlDocument();
                doc.Load(path);

                #region 中文支持目前不支持，临时方案如下
                // The culture name is lowered before comparing, so "zh-CN" and "zh-cn" both switch
                // on the translation.
                if (Resources.Culture.Name.ToLower() == "zh-cn")
                {
                    // This pass and the two after it do the same work for the Catalog, Step and
                    // Item levels. Each replaces a DisplayName only when the whole value is a
                    // dictionary key. For example, "RF Time" is translated, while "RF Power" stays
                    // English because the key is "RFPower".
                    foreach (var element in doc.SelectNodes("/Torrozo/TableRecipeFormat/Catalog"))
                    {
                        var xmlE = element as XmlElement;
                        if (xmlE != null)
                        {
                            if (xmlE.HasAttribute("DisplayName"))
                            {
                                if (_dicDisplayName.ContainsKey(xmlE.GetAttribute("DisplayName")))
                                {
                                    xmlE.SetAttribute("DisplayName", _dicDisplayName[xmlE.GetAttribute("DisplayName")]);
                                }
                            }
                        }
                    }

                    // Second pass, over Step elements nested under Catalog/Group.
                    foreach (var element in doc.SelectNodes("/Torrozo/TableRecipeFormat/Catalog/Group/Step"))
                    {
                        var xmlE = element as XmlElement;
                        if (xmlE != null)
                        {
                            if (xmlE.HasAttribute("DisplayName"))
                            {
                                if (_dicDisplayName.ContainsKey(xmlE.GetAttribute("DisplayName")))
                                {
                                    xmlE.SetAttribute("DisplayName", _dicDisplayName[xmlE.GetAttribute("DisplayName")]);
                                }
                            }
                        }
                    }

                    // Third pass, over Item elements beneath each Step.
                    foreach (var element in doc.SelectNodes("/Torrozo/TableRecipeFormat/Catalog/Group/Step/Item"))
                    {
                        var xmlE = element as XmlElement;
                        if (xmlE != null)
                        {
                            if (xmlE.HasAttribute("DisplayName"))
                            {
                                if (_dicDisplayName.ContainsKey(xmlE.GetAttribute("DisplayName")))
                                {
                                    xmlE.SetAttribute("DisplayName", _dicDisplayName[xmlE.GetAttribute("DisplayName")]);
                                }
                            }
                        }
                    }
                }
                #endregion

                // These three settings control the RF edits that follow: the power ceiling,
                // whether pulsing steps are kept and whether the C1/C2 position steps are kept.
                double powerRange = SC.GetValue<double>("RfConfig_PowerRange");
                bool enablePulse = SC.GetValue<bool>("RfConfig_EnablePulsingFunction");
                bool enablePresetMatchPosition = SC.GetValue<bool>("RfConfig_EnableC1C2Position");
                // SelectSingleNode returns only the first match, so if several Steps share this
                // ControlName, only the first gets the new Max.
                var xmlRfPowerInEditStepElement = doc.SelectSingleNode($"/Torrozo/TableRecipeFormat/Catalog/Group/Step[@ControlName='Rf.SetPower']") as XmlElement;
                if (xmlRfPowerInEditStepElement != null)
                {
                    // The int cast drops the fraction, so a configured range of 300.7 is written
                    // as Max="300".
                    xmlRfPowerInEditStepElement.SetAttribute("Max", $"{(int)powerRange}");
                }

                // With pulsing off, the frequency and duty Steps and the PulsingMode Item are
                // removed, so the editor does not offer them.
                if (!enablePulse)
                {
                    var xmlRfPulseFrequencyInEditStepElement =
                        doc.SelectSingleNode(
                            $"/Torrozo/TableRecipeFormat/Catalog/Group/Step[@ControlName='Rf.SetPulsingFrequency']") as
                            XmlElement;
                    // Each removal is guarded by a null check, so a format file without the node
                    // is simply left unchanged.
                    if (xmlRfPulseFrequencyInEditStepElement != null)
                        xmlRfPulseFrequencyInEditStepElement.ParentNode.RemoveChild(xmlRfPulseFrequencyInEditStepElement);

                    xmlRfPulseFrequencyInEditStepElement = doc.SelectSingleNode($"/Torrozo/TableRecipeFormat/Catalog/Group/Step[@ControlName='Rf.SetPulsingDuty']") as XmlElement;
                    if (xmlRfPulseFrequencyInEditStepElement != null)
                        xmlRfPulseFrequencyInEditStepElement.ParentNode.RemoveChild(
                            xmlRfPulseFrequencyInEditStepElement);

                    // PulsingMode is matched as an Item under a Step, not as a Step itself.
                    xmlRfPulseFrequencyInEditStepElement = doc.SelectSingleNode($"/Torrozo/TableRecipeFormat/Catalog/Group/Step/Item[@ControlName='PulsingMode']") as XmlElement;
                    if (xmlRfPulseFrequencyInEditStepElement != null)
                        xmlRfPulseFrequencyInEditStepElement.ParentNode.RemoveChild(xmlRfPulseFrequencyInEditStepElement);
                }

                // With preset match positions off, both the C1 and C2 position Steps are dropped.
                if (!enablePresetMatchPosition)
                {
                    var xmlMatchPositionInEditStepElement =
                        doc.SelectSingleNode(
                            $"/Torrozo/TableRecipeFormat/Catalog/Group/Step[@ControlName='Rf.SetMatchPositionC1']") as
                            XmlElement;
                    if (xmlMatchPositionInEditStepElement != null)
                        xmlMatchPositionInEditStepElement.ParentNode.RemoveChild(
                            xmlMatchPositionInEditStepElement);

                    xmlMatchPositionInEditStepElement = doc.SelectSingleNode($"/Torrozo/TableRecipeFormat/Catalog/Group/Step[@ControlName='Rf.SetMatchPositionC2']") as XmlElement;
                    if (xmlMatchPositionInEditStepElement != null)
                        xmlMatchPositionInEditStepElement.ParentNode.RemoveChild(
                            xmlMatchPositionInEditStepElement);
                }

                // The cast to string throws if the stored value is some other type, which sends
                // the whole method to the catch and an empty result.
                var gas1Name = (string)SC.GetItemValue("GasLineConfig_Gas1Name");
                var gas1Enable = SC.GetValue<bool>("GasLineConfig_Gas1Enable");
                var gas1N2Scale = SC.GetValue<double>("GasLineConfig_Gas1MfcN2Scale");
                var gas1MfcScaleFactor = SC.GetValue<double>("GasLineConfig_Gas1MfcScaleFactor");
                var xmlMfcGas1InEditStepElement =
                    doc.SelectSingleNode($"/Torrozo/TableRecipeFormat/Catalog/Group/Step[@ControlName='MfcGas1']") as
                        XmlElement;
                if (xmlMfcGas1InEditStepElement != null)
                {
                    // The label uses full-width parentheses; a gas named "Ar" gives "MFC1（Ar）".
                    xmlMfcGas1InEditStepElement.SetAttribute("DisplayName", $"MFC1（{gas1Name}）");
                    // Max is N2 scale times scale factor, truncated by the int cast. For example,
                    // 50 × 2.5 gives "125", and 10 × 0.35 = 3.5 gives "3".
                    xmlMfcGas1InEditStepElement.SetAttribute("Max", $"{(int)(gas1N2Scale * gas1MfcScaleFactor)}");
                    // The step is relabelled first and then removed when the line is disabled, so
                    // a disabled gas line never reaches the editor.
                    if (!gas1Enable)
                        xmlMfcGas1InEditStepElement.ParentNode.RemoveChild(xmlMfcGas1InEditStepElement);
                }

                var gas2Name = (string)SC.GetItemValue("GasLineConfig_Gas2Name");
                var gas2Enable = SC.GetValue<bool>("GasLineConfig_Gas2Enable");
                var gas2N2Scale = SC.GetValue<double>("GasLineConfig_Gas2MfcN2Scale");
                var gas2MfcScaleFactor = SC.GetValue<double>("GasLineConfig_Gas2MfcScaleFactor");
                var xmlMfcGas2InEditStepElement =
                    doc.SelectSingleNode($"/Torrozo/TableRecipeFormat/Catalog/Group/Step[@ControlName='MfcGas2']") as
                        XmlElement;
                if (xmlMfcGas2InEditStepElement != null)
                {
                    xmlMfcGas2InEditStepElement.SetAttribute("DisplayName", $"MFC2（{gas2Name}）");
                    xmlMfcGas2InEditStepElement.SetAttribute("Max", $"{(int)(gas2N2Scale * gas2MfcScaleFactor)}");
                    if (!gas2Enable)
                        xmlMfcGas2InEditStepElement.ParentNode.RemoveChild(xmlMfcGas2InEditStepElement);
                }

                var gas3Name = (string)SC.GetItemValue("GasLineConfig_Gas3Name");
                var gas3Enable = SC.GetValue<bool>("GasLineConfig_Gas3Enable");
                var gas3N2Scale = SC.GetValue<double>("GasLineConfig_Gas3MfcN2Scale");
                var gas3MfcScaleFactor = SC.GetValue<double>("GasLineConfig_Gas3MfcScaleFactor");
                var xmlMfcGas3InEditStepElement =
                    doc.SelectSingleNode($"/Torrozo/TableRecipeFormat/Catalog/Group/Step[@ControlName='MfcGas3']") as
                        XmlElement;
                if (xmlMfcGas3InEditStepElement != null)
                {
                    xmlMfcGas3InEditStepElement.SetAttribute("DisplayName", $"MFC3（{gas3Name}）");
                    xmlMfcGas3InEditStepElement.SetAttribute("Max", $"{(int)(gas3N2Scale * gas3MfcScaleFactor)}");
                    if (!gas3Enable)
                        xmlMfcGas3InEditStepElement.ParentNode.RemoveChild(xmlMfcGas3InEditStepElement);
                }

                var gas4Name = (string)SC.GetItemValue("GasLineConfig_Gas4Name");
                var gas4Enable = SC.GetValue<bool>("GasLineConfig_Gas4Enable");
                var gas4N2Scale = SC.GetValue<double>("GasLineConfig_Gas4MfcN2Scale");
                var gas4MfcScaleFactor = SC.GetValue<double>("GasLineConfig_Gas4MfcScaleFactor");
                var xmlMfcGas4InEditStepElement =
                    doc.SelectSingleNode($"/Torrozo/TableRecipeFormat/Catalog/Group/Step[@ControlName='MfcGas4']") as
                        XmlElement;
                if (xmlMfcGas4InEditStepElement != null)
                {
                    xmlMfcGas4InEditStepElement.SetAttribute("DisplayName", $"MFC4（{gas4Name}）");
                    xmlMfcGas4InEditStepElement.SetAttribute("Max", $"{(int)(gas4N2Scale * gas4MfcScaleFactor)}");
                    if (!gas4Enable)
                        xmlMfcGas4InEditStepElement.ParentNode.RemoveChild(xmlMfcGas4InEditStepElement);
                }

                var gas5Name = (string)SC.GetItemValue("GasLineConfig_Gas5Name");
                var gas5Enable = SC.GetValue<bool>("GasLineConfig_Gas5Enable");
                var gas5N2Scale = SC.GetValue<double>("GasLineConfig_Gas5MfcN2Scale");
                var gas5MfcScaleFactor = SC.GetValue<double>("GasLineConfig_Gas5MfcScaleFactor");
                var xmlMfcGas5InEditStepElement =
                    doc.SelectSingleNode($"/Torrozo/TableRecipeFormat/Catalog/Group/Step[@ControlName='MfcGas5']") as
                        XmlElement;
                if (xmlMfcGas5InEditStepElement != null)
                {
                    xmlMfcGas5InEditStepElement.SetAttribute("DisplayName", $"MFC5（{gas5Name}）");
                    xmlMfcGas5InEditStepElement.SetAttribute("Max", $"{(int)(gas5N2Scale * gas5MfcScaleFactor)}");
                    if (!gas5Enable)
                        xmlMfcGas5InEditStepElement.ParentNode.RemoveChild(xmlMfcGas5InEditStepElement);
                }

                // With no throttle valve, the TV mode, position and pressure Steps are all
                // removed.
                var pressureControlEnableThrottleValve = SC.GetValue<bool>("PressureControlConfig_EnableThrottleValve");
                if (!pressureControlEnableThrottleValve)
                {
                    //remove step control and auto mode
                    var xmlEntryInRecipeStepManualModeInEditStepElement = doc.SelectSingleNode($"/Torrozo/TableRecipeFormat/Catalog/Group/Step[@ControlName='PressureControl.SetTVMode']") as XmlElement;
                    if (xmlEntryInRecipeStepManualModeInEditStepElement != null)
                    {
                        xmlEntryInRecipeStepManualModeInEditStepElement.ParentNode.RemoveChild(xmlEntryInRecipeStepManualModeInEditStepElement);
                    }

                    var xmlEntryInRecipeStepManualPositionInEditStepElement = doc.SelectSingleNode($"/Torrozo/TableRecipeFormat/Catalog/Group/Step[@ControlName='PressureControl.SetTVPosition']") as XmlElement;
                    if (xmlEntryInRecipeStepManualPositionInEditStepElement != null)
                    {
                        xmlEntryInRecipeStepManualPositionInEditStepElement.ParentNode.RemoveChild(
                            xmlEntryInRecipeStepManualPositionInEditStepElement);
                    }

                    var xmlEntryInRecipeStepManualPressureInEditStepElement = doc.SelectSingleNode($"/Torrozo/TableRecipeFormat/Catalog/Group/Step[@ControlName='PressureControl.SetTVPressure']") as XmlElement;
                    if (xmlEntryInRecipeStepManualPressureInEditStepElement != null)
                    {
                        xmlEntryInRecipeStepManualPressureInEditStepElement.ParentNode.RemoveChild(
                            xmlEntryInRecipeStepManualPressureInEditStepElement);
                    }
                }

                // With no booster pump, only the boost-pressure Step is removed.
                var pressureControlEnableBoosterPump = SC.GetValue<bool>("PressureControlConfig_EnableBoosterPump");
                if (!pressureControlEnableBoosterPump)
                {
                    var xmlEntryInRecipeStepManualPressureInEditStepElement = doc.SelectSingleNode($"/Torrozo/TableRecipeFormat/Catalog/Group/Step[@ControlName='PressureControl.SetBoostPressure']") as XmlElement;
                    if (xmlEntryInRecipeStepManualPressureInEditStepElement != null)
                    {
                        xmlEntryInRecipeStepManualPressureInEditStepElement.ParentNode.RemoveChild(
                            xmlEntryInRecipeStepManualPressureInEditStepElement);
                    }
                }

                // The plain chamber-pressure Step is removed when either device is on, so it
                // remains only when both are off. For example, throttle valve on and pump off
                // removes it, and both off keeps it.
                if (pressureControlEnableThrottleValve || pressureControlEnableBoosterPump)
                {
                    var xmlEntryInRecipeStepValvePositionInEditStepElement = doc.SelectSingleNode($"/Torrozo/TableRecipeFormat/Catalog/Group/Step[@ControlName='PressureControl.SetChamberPressure']") as XmlElement;
                    if (xmlEntryInRecipeStepValvePositionInEditStepElement != null)
                    {
                        xmlEntryInRecipeStepValvePositionInEditStepElement.ParentNode.RemoveChild(
                            xmlEntryInRecipeStepValvePositionInEditStepElement);
                    }
                }

                // Returns the whole edited document as a string. All changes are made in memory,
                // and RecipeFormat.xml on disk is not written.
                return doc.OuterXml;
            }
            catch (Exception ex)
            {
                LOG.Write(ex);

                return "";
            }
        }

        /// <summary>
        /// 获取路径下的预设Recipe文件
        /// </summary>
        /// <param name="includingUsedRecipe"></param>
        /// <returns></returns>
        public IEnumerable<string> GetRecipes(string chamberId, bool includingUsedRecipe)
        {
            // A missing chamber folder or an unreadable path is logged, and an empty list is
            // returned instead of an exception.
            try
            {
                // The trailing backslash is part of the prefix whose length is cut off at the next
                // step, so names come out without a leading separator.
                var recipeDir = PathManager.GetRecipeDir() + chamberId + @"\";
                var recipeDirs = new DirectoryInfo(recipeDir);
                // The search is recursive, so files in subfolders are listed too and their names
                // keep the subfolder part.
                var fileInfos = recipeDirs.GetFiles("*.rcp", SearchOption.AllDirectories);

                var list = new List<string>();
                foreach (var fileInfo in fileInfos)
                {
                    // The names are made relative and the extension is stripped. For example, with
                    // prefix "D:\Recipes\PM1\", the file "D:\Recipes\PM1\Sub\A.rcp" becomes
                    // "Sub\A.rcp" here and "Sub\A" below.
                    var name = fileInfo.FullName.Substring(recipeDir.Length);
                    // Text is cut at the last dot only, so "A.v2.rcp" gives "A.v2".
                    name = name.Substring(0, name.LastIndexOf('.'));
                    //证明已经使用的
                    if (includingUsedRecipe
                        || (!includingUsedRecipe && !name.Contains("HistoryRecipe" + Path.DirectorySeparatorChar)))
                    {
                        // When includingUsedRecipe is false, names containing "HistoryRecipe" plus
                        // a separator are skipped, such as "HistoryRecipe\A". A top-level file
                        // named "HistoryRecipe.rcp" yields "HistoryRecipe" with no separator and
                        // is still listed.
                        list.Add(name);
                    }
                }

                return list;
            }
            catch (Exception ex)
            {
                LOG.Write(ex);

                return new List<string>();
            }
        }

        /// <summary>
        /// 向ProcessJob提供故障触发接口
        /// </summary>
        /// <param name="message"></param>
        public void PostEvent(string message)
        {
            // Sends the text as a notification with no level or source; PostDialogEvent makes this
            // same call.
            EV.PostNotificationMessage(message);
        }

        /// <summary>
        /// 获取Recipe模板的方法
        /// </summary>
        /// <param name="chamberId">腔体Id</param>
        /// <returns></returns>
        public string GetRecipeTemplate(string chamberId)
        {
            // Building on the definition means the template already has the config-driven labels,
            // limits and removals. An empty definition, meaning the definition step failed, gives
            // an empty template.
            var definition = GetRecipeDefiniton(chamberId);
            if (string.IsNullOrEmpty(definition))
                return "";
            var doc = new XmlDocument();
            // The string is parsed again because GetRecipeDefiniton returns text, not the
            // document.
            doc.LoadXml(definition);
            // This method has no try/catch, so the definition must contain
            // /Torrozo/TableRecipeData, and any exception here reaches the caller.
            var element = doc.SelectSingleNode("/Torrozo/TableRecipeData");
            // Each default is written only if the attribute already exists in the format; none is
            // added. "F0" rounds instead of truncating, so 12.6 becomes "13".
            if (element.Attributes["BasePressure"] != null)
                element.Attributes["BasePressure"].Value = SC.GetValue<double>("System_PumpBasePressure").ToString("F0");

            if (element.Attributes["PumpDownLimit"] != null)
                element.Attributes["PumpDownLimit"].Value = SC.GetValue<double>("System_PumpTimeLimit").ToString("F0");

            // PurgeActive gets the literal "true" rather than a value from configuration.
            if (element.Attributes["PurgeActive"] != null)
                element.Attributes["PurgeActive"].Value = "true";

            // The electrode temperature default comes from the critical-default process setting.
            if (element.Attributes["ElectrodeTemp"] != null)
                element.Attributes["ElectrodeTemp"].Value = SC.GetValue<double>("ProcessConfig_ElectrodeTemperatureCriticalDefault").ToString("F0");

            // The C1 and C2 values are set here even if the C1/C2 edit steps were removed from the
            // definition above.
            if (element.Attributes["MatchPositionC1"] != null)
                element.Attributes["MatchPositionC1"].Value = SC.GetValue<double>("System_MatchPositionC1").ToString("F0");

            if (element.Attributes["MatchPositionC2"] != null)
                element.Attributes["MatchPositionC2"].Value = SC.GetValue<double>("System_MatchPositionC2").ToString("F0");

            // Only the TableRecipeData element is returned, not the whole document, so the format
            // sections are not part of the template.
            return element.OuterXml;
        }

        /// <summary>
        /// 信息事件
        /// </summary>
        /// <param name="message"></param>
        public void PostInfoEvent(string message)
        {
            // Info-level event under the source "System".
            EV.PostMessage("System", EventEnum.DefaultInformationPost, message);
        }

        /// <summary>
        /// 警告事件
        /// </summary>
        /// <param name="message"></param>
        public void PostWarningEvent(string message)
        {
            // Warning-level event under the same source.
            EV.PostMessage("System", EventEnum.ControlModuleWarningPost, message);
        }

        /// <summary>
        /// 报警事件
        /// </summary>
        /// <param name="message"></param>
        public void PostAlarmEvent(string message)
        {
            // The factory-automation code is cast to EventEnum so it can go through the same
            // PostMessage overload.
            EV.PostMessage("System", (EventEnum)EventCodeEnum.FACTORYAUTOMATION_OTHER, message);
        }

        /// <summary>
        /// Dialog弹框事件
        /// </summary>
        /// <param name="message"></param>
        public void PostDialogEvent(string message)
        {
            EV.PostNotificationMessage(message);
        }

        /// <summary>
        /// Logs the message as an information event and then shows a popup. This dialog method and
        /// the two below always log at information level; only the popup level and title differ.
        /// </summary>
        public void PostInfoDialogMessage(string message)
        {
            EV.PostMessage("System", EventEnum.DefaultInformationPost, message);
            EV.PostPopDialogMessage(EventLevel.Info, "System Information", message);
            return;
        }

        /// <summary>
        /// Popup at Warning level titled "System Warning".
        /// </summary>
        public void PostWarningDialogMessage(string message)
        {
            EV.PostMessage("System", EventEnum.DefaultInformationPost, message);
            EV.PostPopDialogMessage(EventLevel.Warning, "System Warning", message);
            return;
        }

        /// <summary>
        /// Popup at Error level titled "System Alarm". The logged event is still the information
        /// one, not the alarm code used by PostAlarmEvent.
        /// </summary>
        public void PostAlarmDialogMessage(string message)
        {
            EV.PostMessage("System", EventEnum.DefaultInformationPost, message);
            EV.PostPopDialogMessage(EventLevel.Error, "System Alarm", message);
            return;
        }
    }
}
