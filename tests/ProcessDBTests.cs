/*
 * Subclasses of ProcessDB override ConnectDBName to pick another connection entry, so each test
 * chooses its database by type alone. The tests check that the entry selects the provider, that
 * writes through the three DbSets can be read back by a fresh context, and that a context built
 * from options on an empty SQLite file applies migrations. They also check that a missing entry
 * both throws and logs, and that the SQL Server entry fails with SqlException as early as
 * construction.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using Model = Calnoren.Process.DataBase.Models;

// The tests share one SQLite file and one MariaDB database, whose schema each new context creates.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Calnoren.Process.DataBase.Tests
{
    public class MySqlProcessDB : ProcessDB
    {
        public override string ConnectDBName { get; set; } = "ProcessDB_MySql";
    }

    public class SqlServerProcessDB : ProcessDB
    {
        /// <summary>
        /// Constructing this context already throws SqlException, as the last test asserts.
        /// </summary>
        public override string ConnectDBName { get; set; } = "ProcessDB_SqlServer";
    }

    public class UnconfiguredProcessDB : ProcessDB
    {
        /// <summary>
        /// No configuration entry exists under this name.
        /// </summary>
        public override string ConnectDBName { get; set; } = "ProcessDB_Missing";
    }

    /// <summary>
    /// These attributes tie the migration to ProcessDB and give it the id that the migration test
    /// expects to see applied.
    /// </summary>
    [DbContext(typeof(ProcessDB))]
    [Migration("20260101000000_Initial")]
    public class InitialMigration : Migration
    {
        /// <summary>
        /// This creates only an ALARM table with an ID key, which is enough to register one applied
        /// migration.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder) => migrationBuilder.CreateTable("ALARM",
            u => new { ID = u.Column<int>() }, constraints: u => u.PrimaryKey("PK_ALARM", v => v.ID));
    }

    public class ProcessDBTests
    {
        /// <summary>
        /// The default ProcessDB entry is expected to be SQLite, as the provider assert checks.
        /// </summary>
        public static ProcessDB Open(bool mySql) => mySql ? new MySqlProcessDB() : new ProcessDB();

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OpensConfiguredProviderAndWritesThroughDbSets(bool mySql)
        {
            // A unique station lets Single find exactly this test's row in the shared database.
            var station = Guid.NewGuid().ToString("N");
            using (var db = Open(mySql))
            {
                Assert.EndsWith(mySql ? "MySql" : "Sqlite", db.Database.ProviderName);
                db.ALARM.Add(new Model.ALARM { STATION_CODE = station, ALARM_SOURCE = "Press" });
                db.RUNEVENT.Add(new Model.RUNEVENT { STATION_CODE = station, EVENT_TYPE = 2 });
                db.PRODUCT.Add(new Model.PRODUCT { STATION_CODE = station, RESULT = "OK" });
                db.SaveChanges();
            }
            // A second context makes the reads come from the database rather than from the first
            // context's tracked entities.
            using (var db = Open(mySql))
            {
                Assert.Equal("Press", db.ALARM.Single(u => u.STATION_CODE == station).ALARM_SOURCE);
                Assert.Equal(2, db.RUNEVENT.Single(u => u.STATION_CODE == station).EVENT_TYPE);
                Assert.Equal("OK", db.PRODUCT.Single(u => u.STATION_CODE == station).RESULT);
            }
        }

        [Fact]
        public void FirstContextOnEmptyDatabaseAppliesMigrations()
        {
            // Deleting the file leaves the database empty, so any migration that is applied is one
            // the constructor ran.
            File.Delete("migrated.db");
            // Pointing MigrationsAssembly at the test assembly is what lets EF find
            // InitialMigration.
            var options = new DbContextOptionsBuilder().UseSqlite("Data Source=migrated.db",
                u => u.MigrationsAssembly(typeof(InitialMigration).Assembly.GetName().Name)).Options;
            using (var db = new ProcessDB(options))
                Assert.Equal("20260101000000_Initial", db.Database.GetAppliedMigrations().Single());
        }

        [Fact]
        public void MissingEntryIsLoggedAndThrown()
        {
            // Clearing the log folder keeps an entry from an earlier run from satisfying the
            // check.
            var logs = Path.Combine(AppContext.BaseDirectory, "Logs");
            if (Directory.Exists(logs))
                Directory.Delete(logs, true);

            // Assert.Throws requires exactly Exception, not a subclass of it.
            var error = Assert.Throws<Exception>(() => new UnconfiguredProcessDB());

            Assert.Equal("未配置ProcessDB_Missing的连接字符串", error.Message);
            // LogAsync is not awaited by ProcessDB, so the entry may land just after the throw.
            var log = Path.Combine(logs, $"{DateTime.Now:yyyy-MM-dd}.log");
            var entry = "[Error] " + error.Message;
            // This polls at most 50 times, 100 ms apart, giving the unawaited write up to about
            // five seconds.
            for (var i = 0; i < 50 && !(File.Exists(log) && File.ReadAllText(log).Contains(entry)); i++)
                Thread.Sleep(100);
            Assert.Contains(entry, File.ReadAllText(log));
        }

        [Fact]
        public void OtherProviderNameIsTakenAsSqlServer()
        {
            Assert.Throws<SqlException>(() => new SqlServerProcessDB());
        }
    }
}
