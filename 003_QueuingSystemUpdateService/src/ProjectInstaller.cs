/*
 * Registered through RunInstaller, this installer makes the process a Windows service named
 * QueuingSystem.UpdateService that runs as LocalSystem with delayed automatic start. The
 * constructor builds both installers in InitializeComponent, and Dispose releases the designer
 * container.
 */
using System.ServiceProcess;
using System.Configuration.Install;
using System.ComponentModel;

namespace QueuingSystem.UpdateService
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private System.ComponentModel.IContainer components = null;

        private System.ServiceProcess.ServiceInstaller WCFServiceInstaller;
        private System.ServiceProcess.ServiceProcessInstaller ServiceProcessInstaller;

        // 注意: 下列过程是组件设计器所必需的
        // 可以使用组件设计器修改
        // 不要用代码编辑器修改它。
        private void InitializeComponent()
        {
            this.WCFServiceInstaller = new System.ServiceProcess.ServiceInstaller();
            this.ServiceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            // 
            // WCFServiceInstaller
            // 
            this.WCFServiceInstaller.DelayedAutoStart = true;
            this.WCFServiceInstaller.Description = "紫云排队叫号系统（终端更新服务）";
            this.WCFServiceInstaller.DisplayName = "紫云排队叫号系统（终端更新服务）";
            this.WCFServiceInstaller.ServiceName = "QueuingSystem.UpdateService";
            this.WCFServiceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ServiceProcessInstaller
            // 
            this.ServiceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.ServiceProcessInstaller.Password = null;
            this.ServiceProcessInstaller.Username = null;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.WCFServiceInstaller,
            this.ServiceProcessInstaller});
        }
        #endregion

    }
}
