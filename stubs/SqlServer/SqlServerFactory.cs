// Stand-in for SQL Server: the provider factory that DataHelper is given in place of SqlClient's.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    public class SqlServerFactory : DbProviderFactory
    {
        public static readonly SqlServerFactory Instance = new SqlServerFactory();

        public override DbConnection CreateConnection() { return new SqlServerConnection(); }
        public override DbCommand CreateCommand() { return new SqlServerCommand(); }
        public override DbParameter CreateParameter() { return new SqlServerParameter(); }
    }
}
