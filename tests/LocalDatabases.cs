using System;
using System.IO;
using QueuingSystem.Common.Database;
using QueuingSystem.Common.Utils;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace QueuingSystem.Tests
{
    /// <summary>
    /// The test process's own centre database (Config/center.dbc), new for each run, on the stand-in.
    /// </summary>
    public static class LocalDatabases
    {
        private static readonly Lazy<DataBase> _center = new Lazy<DataBase>(() =>
        {
            DataBase db = ProgramHost.CreateDatabase(Path.Combine(ConfigHelper.getConfigPath(), "center.db"), "center.sql");
            ConfigHelper.SaveConfig("center.dbc", db.ConnectionString);
            return db;
        });

        public static DataBase Center
        {
            get { return _center.Value; }
        }

        /// <summary>
        /// Creates the database when the test assembly loads, so that DataBase takes its provider from App.config then:
        /// on Mono, in the test runner's AppDomain, the first use of System.Web (HttpUtility, which the dispatcher
        /// calls) swaps the configuration system, and appSettings read empty from then on.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Load()
        {
            GC.KeepAlive(Center);
        }
    }
}
