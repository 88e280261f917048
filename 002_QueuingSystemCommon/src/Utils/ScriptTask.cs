/*
 * Runs JScript as a scheduled task, once for each tenant database server listed in the center
 * database. A ScriptTask built from a file path reads the file in Load and passes Execute to
 * SetTask. The name-and-source constructor only stores the script text. Execute calls Invoke with
 * each server's unit code. Invoke creates a fresh ClearScript JScript engine that exposes console,
 * XMLHttpRequest and a $ object holding the task, the tenant id and the tenant and center database
 * handles, then evaluates the script and calls its global Invoke function.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.ClearScript.Windows;
using Microsoft.ClearScript;
using QueuingSystem.Common.Utils;
using QueuingSystem.Common.Database;
using QueuingSystem.Common.Database.Model;
using QueuingSystem.Common.Database.Center;
namespace QueuingSystem.Common.Utils
{
    public class console
    {
        /// <summary>
        /// Scripts call console.log(x), which Logger.log writes as JSON to the Trace file.
        /// </summary>
        public static void log(object text)
        {
            QueuingSystem.Common.Utils.Logger.log(text);
        }
    }
    public class ScriptTask : ScheduledTask
    {
        #region 属性

        public string[] Tenants { get; set; }
        public bool SupportAllTenants { get; set; }
        #endregion

        #region 方法
        public ScriptTask(string file)
        {
            try
            {
                Interval = 1;
                FileName = file;
                SupportAllTenants = true;
                // If the file does not exist, Load leaves Scripts unset and registers no task
                // body. Any exception is logged rather than thrown from the constructor.
                Load();
            }
            catch (Exception ex)
            {
                QueuingSystem.Common.Utils.Logger.Error(ex);
            }
        }
        public ScriptTask(string name, string source)
        {
            try
            {
                Interval = 1;
                FileName = name;
                this.Name = name;
                SupportAllTenants = false;
                this.Scripts = source;
            }
            catch (Exception ex)
            {
                QueuingSystem.Common.Utils.Logger.Error(ex);
            }
        }
        public string FileName { get; set; }
        public void Load()
        {
            if (File.Exists(FileName))
            {
                FileInfo info = new FileInfo(FileName);
                this.Name = info.Name;
                this.Scripts = File.ReadAllText(FileName);
                this.SetTask(() =>
                {
                    Execute();
                });
            }
        }

        public override void Reload()
        {
            base.Reload();
            // Rereads the file after the base reload so edits take effect, calling SetTask again
            // each time.
            Load();
        }
        public string Scripts { get; set; }
        public void Invoke(string tenantID)
        {
            try
            {
                Logger.Trace("在{0}执行脚本：{1}", tenantID, FileName);
                // A new engine per tenant keeps globals from one tenant's run out of the next, and
                // disposal ends it.
                using (JScriptEngine engine = new JScriptEngine())
                {
                    engine.AddHostType(typeof(console));
                    engine.AddCOMType("XMLHttpRequest", "MSXML2.XMLHTTP");
                    engine.AddHostObject("$", new { script = this, tenant = tenantID, db = QueuingSystem.Common.Database.DataBaseManager.GetInstance(tenantID), center = QueuingSystem.Common.Database.DataBaseManager.GetInstance("center") });
                    engine.Evaluate(Scripts);
                    // The script must define a global function named Invoke. If the call fails,
                    // the error is logged for this tenant only and Execute moves on to the next
                    // server.
                    engine.Invoke("Invoke");
                }
            }
            catch (Exception ex)
            {
                Logger.Trace("在{0}异常：{1}", tenantID, ex.Message);
                QueuingSystem.Common.Utils.Logger.Error(ex);
            }
        }

        public List<CenterDBServer> Servers
        {
            get
            {
                // Queries the center database on every access, with the same filter Execute uses.
                return CenterDBServerModel.GetList(" del <> 1");
            }
        }

        /// <summary>
        /// 执行脚本
        /// </summary>
        public void Execute()
        {
            // An empty or whitespace script is skipped before any database query is made.
            if (string.IsNullOrWhiteSpace(Scripts))
            {
                Logger.Trace("跳过空脚本：{0}", FileName);
                return;
            }
            // Servers whose del flag equals 1 are left out, so each remaining row gets one run.
            List<CenterDBServer> servers = CenterDBServerModel.GetList(" del <> 1");
            // Each tenant's id is its unit code (DataBaseManager looks its database up by it).
            foreach (CenterDBServer server in servers)
            {
                Invoke(server.unit_code);
            }

            Logger.Trace("执行结束", FileName);
        }




        #endregion
    }
}
