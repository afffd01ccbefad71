// Stand-in for SQL Server: a parameter that also takes the output directions SqlParameter takes.
using System.Data;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    public class SqlServerParameter : SqliteParameter
    {
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
    }
}
