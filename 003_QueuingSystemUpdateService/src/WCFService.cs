/*
 * Wraps UpdateService in a WebServiceHost inside a Windows service: OnStart opens the host, writes
 * the version file and logs, and OnStop closes the host. Errors during start are logged and
 * rethrown so the start is reported as failed, while errors on close are only logged.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceProcess;
using QueuingSystem.Common.Utils;
using QueuingSystem.Common.Service;
using QueuingSystem.Common.Database.Model;

namespace QueuingSystem.UpdateService
{
    public class WCFService : ServiceBase
    {
        public string source = Program.SOURCE;
        /// <summary>
        /// Set only by StartWCFService; if start failed before the host was created, it is null
        /// here and OnStop's Close throws into its catch.
        /// </summary>
        ServiceHost _host;
        private System.ComponentModel.IContainer components = null;

        public WCFService()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                Logger.Info("准备启动UpdateService服务");
                StartWCFService();

                 //输出版本号
                VersionHelper.WirteVersionToFile();

                Logger.Info("启动UpdateService服务成功");
            }
            catch (Exception ex)
            {
                // Thrown on, so the service control manager sees the start fail.
                Logger.Error(ex);
                throw;
            }
        }

        protected override void OnStop()
        {
            try
            {
                _host.Close();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void StartWCFService()
        {
            try
            {
                _host = new WebServiceHost(typeof(QueuingSystem.UpdateService.UpdateService));
                // Set before Open, because a ServiceHost's settings cannot change once it is open.
                _host.Authorization.ServiceAuthorizationManager = new CrossDomainServiceAuthorizationManager();
                _host.Open();
            }
            catch (Exception ex)
            {
                // A host that did not open serves nothing: the start fails.
                Logger.Error(ex);
                throw;
            }

            // Logs the first base address and the entry assembly version.
            Logger.Info("WCF服务单元已启动。 Address:{0} Version:{1}",
                _host.BaseAddresses.First().ToString(), VersionHelper.EntryAssemblyVersion);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }
    }
}
