// Stand-in for SQL Server: the NHibernate driver that opens stand-in connections and commands.
// Parameters are named as SqlClientDriver names them (@p0, @p1, ...).
using System.Data.Common;
using NHibernate.Driver;

namespace SqlServer
{
    public class SqlServerDriver : DriverBase
    {
        public override DbConnection CreateConnection() { return new SqlServerConnection(); }
        public override DbCommand CreateCommand() { return new SqlServerCommand(); }
        public override bool UseNamedPrefixInSql { get { return true; } }
        public override bool UseNamedPrefixInParameter { get { return true; } }
        public override string NamedPrefix { get { return "@"; } }
    }
}
