/*
 * Bridges the factory-automation host in the FaHost base to the runtime. Initialize loads the GEM
 * model from the config directory, registers the "FACommand" operation and publishes the
 * communication, control and spooling states as data items the host can read. Status variable
 * requests are answered by polling the data center. The host-side methods post messages to the
 * JobEntity singleton: Start, Abort and RunRecipe do, while Pause and Resume only report success.
 */
using System;
using System.Collections.Generic;
using Torrozo.Common.Util;
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Device.Unit;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.Fsm;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.OperationCenter;
using Torrozo.Core.RT.RecipeCenter;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Device;
using Torrozo.Hestia.RT.Module;
using Torrozo.Hestia.RT.Properties;
using Torrozo.Core.RT.DataCenter;

namespace Torrozo.RT.FactoryAutomation
{
    class FaManager : FaHost, IHostCallback
    {
        public void Initialize()
        {
            Initialize(this, PathManager.GetCfgDir() + "GemModel.xml");
            // An "FACommand" operation forwards the name in its first argument to Invoke; any
            // further arguments are dropped.
            OP.Subscribe("FACommand", InvokeFaCommand);
            DATA.Subscribe("System.CommunicationStatus", () => { return FaCommunicationState; });
            DATA.Subscribe("System.ControlStatus", () => { return FaControlState; });
            DATA.Subscribe("System.ControlSubStatus", () => { return FaControlSubState; });

            DATA.Subscribe("System.SpoolingState", () => SpoolingState);
            DATA.Subscribe("System.SpoolingActual", () => SpoolingActual);
            DATA.Subscribe("System.SpoolingTotal", () => SpoolingTotal);
            DATA.Subscribe("System.SpoolingFullTime", () => SpoolingFullTime);
            DATA.Subscribe("System.SpoolingStartTime", () => SpoolingStartTime);
            DATA.Subscribe("System.IsSpoolingEnable", () => IsSpoolingEnable);
        }

        private bool InvokeFaCommand(string arg1, object[] arg2)
        {
            // arg2 must hold at least one element, and Invoke gets no parameters; the operation
            // reports success whatever Invoke does.
            Invoke(arg2[0].ToString(), null);
            return true;
        }

        public string GetSvidValue(string svName)
        {
            // An unknown or unset item polls as null and is returned as an empty string, never
            // null.
            object val = DATA.Poll($"{svName}");

            if (val != null)
            {
                return val.ToString();
            }
            return "";
        }
        public List<string> GetListSvidValue(string svName)
        {
            List<string> result = new List<string>();

            // Only "RecipeList" is looked up; any other name gives an empty list.
            if (svName == "RecipeList")
            {
                result = (List<string>)DATA.Poll($"{svName}");
            }
            return result;
        }

        #region host
        public bool Start(out string reason)
        {
            // Success here means only that RecipeAutoRun was posted; the job entity handles it
            // later, outside this call.
            Singleton<JobEntity>.Instance.PostMsg(JobEntity.PmJobMsg.RecipeAutoRun);
            reason = "";
            return true;
        }

        public bool Pause(out string reason)
        {
            reason = "";
            return true;
        }

        public bool Resume(out string reason)
        {
            reason = "";
            return true;
        }

        public bool Abort(out string reason)
        {
            Singleton<JobEntity>.Instance.PostMsg(JobEntity.PmJobMsg.Abort);
            reason = "";
            return true;
        }

        public bool RunRecipe(string lotId, string tmRecipe, string recipeName, out string reason)
        {
            // The file is loaded under the System module name but checked under the PM name; null
            // or empty content fails with a reason and posts nothing.
            string recipeFile = Singleton<RecipeFileManager>.Instance.LoadRecipe(ModuleName.System.ToString(), recipeName, true);
            if (string.IsNullOrEmpty(recipeFile))
            {
                reason = "Recipe file " + recipeName + " not valid";
                return false;
            }
            List<string> listResult;
            if (!Singleton<RecipeFileManager>.Instance.CheckRecipe(ModuleName.PM.ToString(), recipeFile, out listResult))
            {
                EV.PostMessage(ModuleName.PM.ToString(), EventEnum.RecipeFileContentNotValid, ModuleName.PM.ToString(), string.Format(Resources.RTEntity_Invoke_RecipeFileContentNotValid0, recipeName));
                string reasonString = "";
                // The check's messages are joined with no separator, so "a" and "b" become "ab" in
                // the reason.
                foreach (string s in listResult) reasonString += s;

                reason = "Recipe file " + recipeName + " not valid, " + reasonString;
                return false;
            }

            // The message arguments run recipe name, lot ID, then TM recipe, not the order of this
            // method's parameters.
            Singleton<JobEntity>.Instance.PostMsg(JobEntity.PmJobMsg.RunRecipe, recipeName, lotId, tmRecipe);
            reason = "";
            return true;
        }

        #endregion
    }
}
