// Stand-in for SQL Server: a connection to a SQLite file (the connection string names it).
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    public class SqlServerConnection : DbConnection
    {
        internal readonly SqliteConnection Inner = new SqliteConnection();

        /// <summary>The open transaction, which every command on this connection joins.</summary>
        internal SqliteTransaction Transaction;

        public override string ConnectionString { get { return Inner.ConnectionString; } set { Inner.ConnectionString = value; } }
        /// <summary>
        /// Database and ServerVersion report SQLite's values, not a SQL Server database name and
        /// server version.
        /// </summary>
        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }

        /// <summary>
        /// SQLite's ChangeDatabase throws NotSupportedException, whereas SQL Server switches the
        /// connection's current database.
        /// </summary>
        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
        public override void Open()
        {
            Inner.Open();
            TSqlFunctions.Register(Inner);
        }

        public override void Close()
        {
            Transaction = null;
            Inner.Close();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new SqlServerTransaction(this, isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlServerCommand { Connection = this };
        }
    }

    public class SqlServerTransaction : DbTransaction
    {
        private readonly SqlServerConnection connection;
        private readonly SqliteTransaction inner;
        private readonly IsolationLevel isolationLevel;

        internal SqlServerTransaction(SqlServerConnection connection, IsolationLevel isolationLevel)
        {
            this.connection = connection;
            this.isolationLevel = isolationLevel;
            inner = connection.Inner.BeginTransaction(isolationLevel);
            connection.Transaction = inner;
        }

        public override IsolationLevel IsolationLevel { get { return isolationLevel; } }
        protected override DbConnection DbConnection { get { return connection; } }

        public override void Commit()
        {
            inner.Commit();
            connection.Transaction = null;
        }

        public override void Rollback()
        {
            inner.Rollback();
            connection.Transaction = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (connection.Transaction == inner)
                    connection.Transaction = null;
                inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
