/*
 * Turns recipe XML into a header and a list of steps. Parse first loads RecipeFormat.xml from the
 * config directory to learn which attribute names are recipe parameters. It then reads header
 * attributes from the recipe's root element and rejects an ElectrodeTemp above the configured
 * critical default. Finally it builds one RecipeStep per /TableRecipeData/Step element. Each step
 * gets its name, time, loop and end condition, and its remaining listed attributes become its
 * RecipeCommands. Any exception is logged and turned into a false return.
 */
using System;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.SCCore;
using System.Collections.Generic;
using System.Xml;
using Torrozo.Common.Util;
using Torrozo.Core.RT.Device;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Device;
using Torrozo.Hestia.RT.Properties;
using Torrozo.Platform;
using System.Text.RegularExpressions;

namespace Torrozo.Hestia.RT.Routine.Process
{
    /// <summary>
    /// Parse fills only the header values it reads from root attributes, using an empty string when
    /// one is absent. RecipeVariation, CreationTime, LastRevisionTime, CreatedBy, LastModifiedBy
    /// and Description stay null.
    /// </summary>
    public class RecipeHead
    {
        public string RecipeVariation { get; set; }

        public string CreationTime { get; set; }

        public string LastRevisionTime { get; set; }

        public string CreatedBy { get; set; }

        public string LastModifiedBy { get; set; }

        public string PressureMode { get; set; }

        public string Description { get; set; }

        public string Barcode { get; set; }

        public string BasePressure { get; set; }

        public string PumpDownLimit { get; set; }

        public string ElectrodeTemp { get; set; }

        public string PurgeActive { get; set; }
        public string MatchPositionC1 { get; set; }
        public string MatchPositionC2 { get; set; }
    }

    public class RecipeStep
    {
        public string StepName;

        /// <summary>
        /// Seconds, parsed from a TimeSpan string. It comes from Time, or from Rf.SetPowerOnTime
        /// when EndBy names the time condition.
        /// </summary>
        public double StepTime;

        public bool IsJumpStep;

        public bool IsLoopStartStep;

        public bool IsLoopEndStep;

        /// <summary>
        /// The count from a loop start option such as "Loop 3", and 0 on every other step.
        /// </summary>
        public int LoopCount;

        public string EndBy;

        public double EndByValue;

        public bool IsPowerOnStep;

        public bool IsHeatUpStep;

        public Dictionary<string, string> RecipeCommands = new Dictionary<string, string>();
    }
    public class Recipe
    {
        /// <summary>
        /// Static, so one run Guid is shared across the process; Parse does not set it.
        /// </summary>
        public static Guid CurrentRecipeRunGuid;

        /// <summary>
        /// Returns false when the temperature check fails, a required key is missing, a value does
        /// not parse, or a name repeats. recipeData grows step by step, so after a false return it
        /// can still hold the steps parsed before the failure.
        /// </summary>
        public static bool Parse(string recipe, out RecipeHead recipeHead, out List<RecipeStep> recipeData)
        {
            recipeHead = new RecipeHead();
            recipeData = new List<RecipeStep>();

            try
            {
                HashSet<string> formatItems = new HashSet<string>();
                XmlDocument xmldoc = new XmlDocument();
                // With XmlResolver null, external DTDs and entities are not resolved during either
                // load.
                xmldoc.XmlResolver = null;
                string filename = Torrozo.Common.Util.PathManager.GetCfgDir() + "RecipeFormat.xml";
                xmldoc.Load(filename);
                var xmlnodes = xmldoc.SelectNodes("/Torrozo/TableRecipeFormat/Catalog/Group/Step");
                foreach (XmlElement item in xmlnodes)
                {
                    // Each format Step element must carry ControlName, or the access throws and
                    // Parse returns false.
                    formatItems.Add(item.Attributes["ControlName"].Value);
                }

                XmlDocument recipedoc = new XmlDocument();
                recipedoc.XmlResolver = null;
                recipedoc.LoadXml(recipe);
                recipeHead.PressureMode = recipedoc.DocumentElement.HasAttribute("PressureMode") ? recipedoc.DocumentElement.Attributes["PressureMode"].Value : "";
                recipeHead.BasePressure = recipedoc.DocumentElement.HasAttribute("BasePressure") ? recipedoc.DocumentElement.Attributes["BasePressure"].Value : "";
                recipeHead.PumpDownLimit = recipedoc.DocumentElement.HasAttribute("PumpDownLimit") ? recipedoc.DocumentElement.Attributes["PumpDownLimit"].Value : "";
                recipeHead.ElectrodeTemp = recipedoc.DocumentElement.HasAttribute("ElectrodeTemp") ? recipedoc.DocumentElement.Attributes["ElectrodeTemp"].Value : "";
                recipeHead.PurgeActive = recipedoc.DocumentElement.HasAttribute("PurgeActive") ? recipedoc.DocumentElement.Attributes["PurgeActive"].Value : "";
                recipeHead.MatchPositionC1 = recipedoc.DocumentElement.HasAttribute("MatchPositionC1") ? recipedoc.DocumentElement.Attributes["MatchPositionC1"].Value : "";
                recipeHead.MatchPositionC2 = recipedoc.DocumentElement.HasAttribute("MatchPositionC2") ? recipedoc.DocumentElement.Attributes["MatchPositionC2"].Value : "";
                recipeHead.Barcode = recipedoc.DocumentElement.HasAttribute("Barcode") ? recipedoc.DocumentElement.Attributes["Barcode"].Value : "";
                // An empty ElectrodeTemp skips this check, and a non-numeric one throws into the
                // catch.
                if (recipeHead.ElectrodeTemp != "" && Convert.ToDouble(recipeHead.ElectrodeTemp) > SC.GetValue<double>(string.Format("ProcessConfig_ElectrodeTemperatureCriticalDefault")))
                {
                    LOG.Error($"The recipe critical temperature {recipeHead.ElectrodeTemp} is exceed the default max value {SC.GetValue<double>(string.Format("ProcessConfig_ElectrodeTemperatureCriticalDefault"))}");
                    return false;
                }

                // Steps are looked up under a root named TableRecipeData, so the header attributes
                // above come from that same element.
                var stepNodes = recipedoc.SelectNodes("/TableRecipeData/Step");
                for (int i = 0; i < stepNodes.Count; i++)
                {
                    RecipeStep recipeStep = new RecipeStep();
                    recipeData.Add(recipeStep);
                    XmlElement xmlEle = (XmlElement)stepNodes[i];
                    Dictionary<string, string> stepElements = new Dictionary<string, string>();

                    //record common recipe for generate rpparameters
                    foreach (XmlAttribute attr in xmlEle.Attributes)
                    {
                        // Attributes from the Step element, its children and their children all go
                        // into one dictionary. The same name at two levels makes Add throw and
                        // fails the whole parse.
                        if (formatItems.Contains(attr.Name))
                        {
                            stepElements.Add(attr.Name, attr.Value);
                        }
                    }

                    foreach (XmlElement xmlNode in xmlEle.ChildNodes)
                    {
                        foreach (XmlAttribute attr in xmlNode.Attributes)
                        {
                            if (formatItems.Contains(attr.Name))
                            {
                                stepElements.Add(attr.Name, attr.Value);
                            }
                        }

                        foreach (XmlElement subXmlNode in xmlNode.ChildNodes)
                        {
                            foreach (XmlAttribute attr in subXmlNode.Attributes)
                            {
                                if (formatItems.Contains(attr.Name))
                                {
                                    stepElements.Add(attr.Name, attr.Value);
                                }
                            }
                        }
                    }

                    recipeStep.IsJumpStep = true;

                    recipeStep.StepName = stepElements["Name"];
                    // For example, Time="00:01:30" gives 90 seconds.
                    recipeStep.StepTime = TimeSpan.Parse(stepElements["Time"]).TotalSeconds;

                    string loopOption = stepElements["Loop"];
                    // "Loop 3" matches the start pattern, and removing "Loop" leaves " 3", which
                    // Convert.ToInt32 accepts with the leading space. "Loop End" sets only the end
                    // flag.
                    recipeStep.IsLoopStartStep = Regex.Match(loopOption, @"Loop\x20\d+\s*$").Success;
                    recipeStep.IsLoopEndStep = Regex.Match(loopOption, @"Loop End$").Success;
                    if (recipeStep.IsLoopStartStep)
                        recipeStep.LoopCount = Convert.ToInt32(loopOption.Replace("Loop", string.Empty));
                    else
                        recipeStep.LoopCount = 0;

                    //end by
                    recipeStep.EndByValue = 0;
                    recipeStep.EndBy = stepElements["EndBy"];
                    recipeStep.IsHeatUpStep = false;
                    // EndBy is compared with enum member names. A Time step takes its duration
                    // from Rf.SetPowerOnTime, which must be positive, or an error is logged and
                    // Parse returns false.
                    if (recipeStep.EndBy == EndByCondition.Time.ToString())
                    {
                        recipeStep.StepTime = TimeSpan.Parse(stepElements["Rf.SetPowerOnTime"]).TotalSeconds;
                        if (recipeStep.StepTime <= 0)
                        {
                            LOG.Error("recipe 没有定义RF Power on的时间");
                            return false;
                        }
                    }
                    else if (recipeStep.EndBy == EndByCondition.ElectrodeTemperature.ToString())
                    {
                        // An ElectrodeTemperature step ends at the cooling control's service
                        // temperature and is flagged as a heat-up step.
                        recipeStep.EndByValue = Convert.ToDouble(stepElements["ElectrodeCoolingControl.SetServiceTemperature"]);
                        recipeStep.IsHeatUpStep = true;
                    }

                    else
                        recipeStep.EndBy = stepElements["EndBy"];

                    // Power is truncated to int before the test, so "0.5" counts as off. The
                    // derived Rf.SetPowerOnOff entry throws on Add if the format already lists
                    // that name.
                    var rfPower = (int)Convert.ToDouble(stepElements["Rf.SetPower"]);
                    stepElements.Add("Rf.SetPowerOnOff", rfPower > 0 ? "true" : "false");
                    recipeStep.IsPowerOnStep = rfPower > 0 ? true : false;
                    //remove processrecipe parameter which is not written in ds.
                    stepElements.Remove("StepNo");
                    // Keys already held in RecipeStep fields are dropped so they do not reach
                    // RecipeCommands; Remove ignores absent keys.
                    stepElements.Remove("Name");
                    stepElements.Remove("Loop");
                    stepElements.Remove("Time");
                    stepElements.Remove("EndBy");
                    stepElements.Remove("Rf.SetPowerOnTime");

                    foreach (string item in stepElements.Keys)
                        recipeStep.RecipeCommands.Add(item, stepElements[item]);
                }
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                return false;
            }

            return true;
        }
    }
}
