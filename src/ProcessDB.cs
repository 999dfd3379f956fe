/*
 * Defines the Entity Framework Core context for the product, run event and alarm tables, and picks
 * its database provider from a named connection string in the application configuration. The
 * constructors bring the schema up to date at once. The first Database call inside them triggers
 * OnConfiguring, which reads ConnectDBName to find the connection string unless the passed-in
 * options already set a provider.
 */
using Calnoren.Common;
using Calnoren.Common.Helper;
using Microsoft.EntityFrameworkCore;
using Model = Calnoren.Process.DataBase.Models;
using System;
using System.Configuration;
using System.Linq;
using static Calnoren.Common.Helper.EnumHelper;

namespace Calnoren.Process.DataBase
{
    /// <summary>
    /// Each instance checks the schema on construction, so every new context pays for the
    /// EnsureCreated (when the assembly holds no migrations) and pending-migration round trips
    /// before its first query.
    /// </summary>
    public class ProcessDB : DbContext
    {
        /// <summary>
        /// Overriding this points a derived context at another connection string entry.
        /// OnConfiguring runs during the base constructor, so the override must not depend on the
        /// derived constructor body.
        /// </summary>
        public virtual string ConnectDBName { get; set; } = "ProcessDB";

        public ProcessDB()
        {
            // EnsureCreated builds tables without migration history, so it runs only when the
            // assembly holds no migrations; otherwise Migrate builds the schema.
            if (!Database.GetMigrations().Any())
            {
                Database.EnsureCreated();
            }
            if (Database.GetPendingMigrations().Any())
            {
                Database.Migrate();
            }
        }

        /// <summary>
        /// If the options passed here already name a provider, OnConfiguring skips the
        /// configuration file.
        /// </summary>
        public ProcessDB(DbContextOptions option) : base(option)
        {
            if (!Database.GetMigrations().Any())
            {
                Database.EnsureCreated();
            }
            if (Database.GetPendingMigrations().Any())
            {
                Database.Migrate();
            }
        }

        #region Table

        public virtual DbSet<Model.PRODUCT> PRODUCT { get; set; }
        public virtual DbSet<Model.RUNEVENT> RUNEVENT { get; set; }
        public virtual DbSet<Model.ALARM> ALARM { get; set; }

        #endregion

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            if (!optionsBuilder.IsConfigured)
            {
                var connectDB = ConfigurationManager.ConnectionStrings[ConnectDBName];
                if (connectDB != null)
                {
                    // The provider is chosen by the lowercased ending of ProviderName: one ending
                    // in mysql or sqlite selects that provider, and any other value falls through
                    // to SQL Server.
                    var connectType = connectDB.ProviderName.ToLower();
                    if (connectType.EndsWith("mysql"))
                    {
                        optionsBuilder.UseMySql(connectDB.ConnectionString, ServerVersion.Parse(connectDB.ProviderName));
                    }
                    else if (connectType.EndsWith("sqlite"))
                    {
                        optionsBuilder.UseSqlite(connectDB.ConnectionString);
                    }
                    else
                    {
                        optionsBuilder.UseSqlServer(connectDB.ConnectionString);
                    }

                }
                else
                {
                    // A missing entry is logged and then thrown, so constructing the context fails
                    // with the entry's name in the message.
                    var error = "未配置" + ConnectDBName + "的连接字符串";
                    CommonLogger.LogAsync(DateTime.Now, LogLevel.Error, error);
                    throw new Exception(error);
                }
            }
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // No extra mapping is set up here; the model comes from the DbSet properties through
            // EF Core's own discovery.
            base.OnModelCreating(modelBuilder);
        }
    }
}
