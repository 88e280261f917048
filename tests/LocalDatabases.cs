using System;
using System.IO;
using QueuingSystem.Common.Database;
using QueuingSystem.Common.Utils;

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
    }
}
