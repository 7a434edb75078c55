using System;
using System.IO;
using SqlServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelvoZa.DataAccess.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in with sample.sql once, on the port that App.config names,
    /// and loads the lookups from it.
    /// </summary>
    public static class StandIn
    {
        public const int Port = 14331;

        private static readonly Lazy<bool> started = new Lazy<bool>(() =>
        {
            new TdsServer(Port, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sample.sql"))).Start();
            DAL_Global.InitializeLocalStorageOfDatabaseLookupTables();
            return true;
        });

        public static DAL_CensusData Dal()
        {
            _ = started.Value;
            return new DAL_CensusData();
        }
    }
}
