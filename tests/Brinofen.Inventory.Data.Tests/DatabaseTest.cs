/*
 * Gives each test its own database file. The schema and procedure scripts are run once into a
 * template, and the template is copied to a temporary file per test. DataHelper's static settings
 * point at that copy before any derived constructor seeds rows with Execute. NHibernate sessions
 * share the test's open connection, and Dispose releases everything and deletes the copy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using Brinofen.Common.Data;
using Brinofen.Inventory.Data;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Connection;
using NHibernate.Dialect;
using SqlServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Brinofen.Inventory.Data.Tests
{
    /// <summary>Each test gets a fresh stand-in database from db/*.sql, DataHelper set on it and a session open on it.</summary>
    public abstract class DatabaseTest : IDisposable
    {
        /// <summary>
        /// The factory is built once from the mappings in the data assembly. GetConnection in the
        /// provider below ignores the connection string.
        /// </summary>
        private static readonly ISessionFactory SessionFactory = new Configuration()
            .DataBaseIntegration(db =>
            {
                db.Dialect<MsSql2008Dialect>();
                db.Driver<SqlServerDriver>();
                db.ConnectionProvider<DataHelperConnectionProvider>();
                db.ConnectionString = "DataHelper";
                // With keyword import off, building the factory opens no connection. That matters
                // because this field initializes before Template, when DataHelper has no database
                // yet.
                db.KeywordsAutoImport = Hbm2DDLKeyWords.None;
            })
            .AddAssembly(typeof(ItemRepository).Assembly)
            .BuildSessionFactory();

        private readonly string file = Path.GetTempFileName();
        private readonly IDbConnection connection;
        protected readonly ISession Session;

        private static readonly string Template = CreateTemplate();

        protected DatabaseTest()
        {
            // The overwrite flag is needed because GetTempFileName has already created an empty
            // file at this path.
            File.Copy(Template, file, true);
            // DataHelper is static and each test repoints it, which only holds while tests run one
            // at a time, as the assembly attribute sets.
            DataHelper.ProviderFactory = SqlServerFactory.Instance;
            DataHelper.ConnectionString = "Data Source=" + file + ";Pooling=False";
            connection = DataHelper.CreateDbConnection();
            connection.Open();
            // The session uses this connection instead of opening its own, so Dispose closes the
            // connection itself.
            Session = SessionFactory.WithOptions().Connection((DbConnection)connection).OpenSession();
        }

        /// <summary>A database file made once from db/*.sql, which each test copies.</summary>
        private static string CreateTemplate()
        {
            string template = Path.GetTempFileName();
            DataHelper.ProviderFactory = SqlServerFactory.Instance;
            DataHelper.ConnectionString = "Data Source=" + template + ";Pooling=False";
            Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "db", "schema.sql")));
            Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "db", "procedures.sql")));
            return template;
        }

        protected static void Execute(string sql)
        {
            // Each call opens a new connection to whatever file DataHelper points at. From a
            // derived constructor that is the current test's copy, since the base constructor has
            // already run.
            using (IDbConnection seed = DataHelper.CreateDbConnection())
            {
                seed.Open();
                DataHelper.CreateCommand(sql, seed, CommandType.Text, null).ExecuteNonQuery();
            }
        }

        /// <summary>Runs the call with the current culture set to the named one.</summary>
        protected static void InCulture(string name, Action call)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(name);
            try
            {
                call();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>Asserts that the call fails and that each connection DataHelper gave it is closed again.</summary>
        protected static void AssertFailsAndClosesItsConnections(Action call)
        {
            var factory = new TrackingFactory();
            DataHelper.ProviderFactory = factory;
            try
            {
                Assert.ThrowsAny<Exception>(call);
            }
            finally
            {
                // The factory is restored before the asserts, so a failed assertion cannot leave
                // later tests on the tracking factory.
                DataHelper.ProviderFactory = SqlServerFactory.Instance;
            }
            // Without this check, a call that never reached the database would pass.
            Assert.NotEmpty(factory.Connections);
            Assert.All(factory.Connections, c => Assert.Equal(ConnectionState.Closed, c.State));
        }

        /// <summary>The stand-in's factory, keeping the connections it creates.</summary>
        private class TrackingFactory : DbProviderFactory
        {
            public readonly List<DbConnection> Connections = new List<DbConnection>();

            public override DbConnection CreateConnection()
            {
                DbConnection connection = SqlServerFactory.Instance.CreateConnection();
                Connections.Add(connection);
                return connection;
            }

            /// <summary>
            /// DbProviderFactory's own CreateParameter returns null, so parameter creation also
            /// goes to the real factory.
            /// </summary>
            public override DbParameter CreateParameter() { return SqlServerFactory.Instance.CreateParameter(); }
        }

        /// <summary>Hands the sessions that open their own connection (stateless ones) a connection from DataHelper.</summary>
        public class DataHelperConnectionProvider : ConnectionProvider
        {
            public override DbConnection GetConnection()
            {
                IDbConnection connection = DataHelper.CreateDbConnection();
                connection.Open();
                return (DbConnection)connection;
            }
        }

        public void Dispose()
        {
            // The session is disposed before the connection, and both before the file is deleted.
            Session.Dispose();
            connection.Dispose();
            File.Delete(file);
        }
    }
}
