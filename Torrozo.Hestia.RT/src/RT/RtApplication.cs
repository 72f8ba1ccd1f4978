/*
 * The RT program's main window and composition root. It brings the runtime up in order: the
 * operation manager behind OP (before any entity subscribes), the configuration, the IO
 * groups, the database with the event log and data collection, the recipe files, RTEntity and
 * the managers nobody else starts, then the two WCF services. The window shows the backend
 * views; closing it shuts everything down.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.ServiceModel;
using System.Windows.Forms;
using Torrozo.Common.Util;
using Torrozo.Core.Backend;
using Torrozo.Core.RT.DataCollection;
using Torrozo.Core.RT.DBCore;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.OperationCenter;
using Torrozo.Core.RT.RecipeCenter;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.RT;
using Torrozo.Hestia.RT.MaterialTracking;
using Torrozo.Hestia.RT.Module;
using Torrozo.Hestia.RT.WCF;
using Torrozo.RT.FactoryAutomation;
using Torrozo.RT.Module;
using Properties = Torrozo.Hestia.RT.Properties;

namespace Torrozo.RT
{
    public class RtApplication : Form
    {
        private SCManager _scManager;
        /// <summary>
        /// Filled and opened in Initialize and closed, in the same order, in Terminate.
        /// </summary>
        private readonly List<ServiceHost> _hosts = new List<ServiceHost>();

        /// <summary>
        /// Initialize brings the whole runtime up before any window content exists; each entry of
        /// UserLoginView.Views then becomes one tab titled by its key, with the view filling the
        /// page.
        /// </summary>
        public RtApplication()
        {
            Text = RtInstance.SystemName + " RT";
            Icon = Properties.Resources.logo;
            Width = 1024;
            Height = 768;
            Initialize();

            var tabs = new TabControl { Dock = DockStyle.Fill };
            foreach (var view in UserLoginView.Views)
            {
                var page = new TabPage(view.Key);
                view.Value.Dock = DockStyle.Fill;
                page.Controls.Add(view.Value);
                tabs.TabPages.Add(page);
            }
            Controls.Add(tabs);
        }

        public static void UpdateCultureResource(string cultureName)
        {
            // An unknown culture name makes the CultureInfo constructor throw, so only names that
            // .NET knows can be passed.
            Properties.Resources.Culture = new CultureInfo(cultureName);
        }

        /// <summary>
        /// The IO groups of the two PLCs with their definition files and base addresses, the
        /// interlocks and the logic DIs.
        /// </summary>
        public static void InitializeIoGroups()
        {
            // Both dictionaries use the same "local" and "remote" keys as the PLC data device
            // types, and each base array runs DI, DO, AI, AO.
            string cfg = PathManager.GetCfgDir();
            Singleton<IOGroupManager>.Instance.Initialize(
                new Dictionary<string, string>
                {
                    { "local", cfg + RtInstance.LocalIoDefineFileName },
                    { "remote", cfg + RtInstance.RemoteIoDefineFileName },
                },
                cfg + RtInstance.InterlockFileName,
                new Dictionary<string, int[]>
                {
                    { "local", new[] { RtInstance.LocalPlcIoBaseDi, RtInstance.LocalPlcIoBaseDo, RtInstance.LocalPlcIoBaseAi, RtInstance.LocalPlcIoBaseAo } },
                    { "remote", new[] { RtInstance.RemotePlcIoBaseDi, RtInstance.RemotePlcIoBaseDo, RtInstance.RemotePlcIoBaseAi, RtInstance.RemotePlcIoBaseAo } },
                },
                new List<string> { "LogicProcessGasFlowing", "LogicSystemError", "LogicAtm" });
        }

        private void Initialize()
        {
            // Later steps such as FaManager.Initialize call OP.Subscribe, which goes through this
            // manager.
            OP.InnerOperationManager = new OperationManager();

            _scManager = new SCManager();
            _scManager.Initialize();
            // The SC manager has to be initialized before this read; a System_Language of 2
            // selects zh-CN and any other value en-US.
            UpdateCultureResource(SC.GetValue<int>("System_Language") == 2 ? "zh-CN" : "en-US");

            InitializeIoGroups();

            // A name that App.config lacks gives a null connection string entry, and reading its
            // ConnectionString then throws, ending startup.
            DB.Initialize(ConfigurationManager.ConnectionStrings[RtInstance.DbName].ConnectionString);
            // Set only after DB.Initialize, so events are written to a database that is ready.
            Singleton<EventManager>.Instance.SaveToDB = true;
            Singleton<DataCollectionManager>.Instance.Initialize(new RtDataCollectionCallback());

            RecipeFileManager.Instance.Initialize(new RtRecipeFileContext());

            Singleton<RTEntity>.Instance.Initialize();
            Singleton<MagazineManager>.Instance.Initialize();
            Singleton<LeakCheckResultManager>.Instance.Initialize();
            Singleton<FaManager>.Instance.Initialize();

            // Built from a type alone, each host takes its endpoints from the application's
            // configuration file.
            _hosts.Add(new ServiceHost(typeof(InvokeService)));
            _hosts.Add(new ServiceHost(typeof(QueryDataService)));
            // Opened last, so remote calls arrive only after every manager is initialized; an Open
            // failure throws out of the constructor and the window is never shown.
            foreach (var host in _hosts)
                host.Open();

            LOG.Write("RT initialization finished");
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Shutdown runs before the base handler raises FormClosed.
            Terminate();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Runs roughly in reverse of startup: the services close first so no new remote calls
        /// arrive, then the managers, and the configuration manager last since the others may still
        /// read it.
        /// </summary>
        public void Terminate()
        {
            foreach (var host in _hosts)
                host.Close();
            Singleton<FaManager>.Instance.Terminate();
            Singleton<MagazineManager>.Instance.Terminate();
            Singleton<RTEntity>.Instance.Terminate();
            Singleton<DataCollectionManager>.Instance.Terminate();
            Singleton<IOGroupManager>.Instance.Terminate();
            _scManager.Terminate();
        }
    }
}
