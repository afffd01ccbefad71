// Stand-in for SQL Server: runs a T-SQL command on SQLite. The text is split into batches at GO lines, as
// SQL Server's tools do, and each batch runs statement by statement (Batch); CommandType.StoredProcedure calls
// the kept procedure with the command's parameters. Results are read whole, so every statement runs.
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    public class SqlServerCommand : DbCommand
    {
        private readonly SqliteCommand holder = new SqliteCommand();

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbParameterCollection DbParameterCollection { get { return holder.Parameters; } }
        protected override DbTransaction DbTransaction { get; set; }

        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new SqlServerParameter(); }

        public override int ExecuteNonQuery()
        {
            return Execute().Affected;
        }

        public override object ExecuteScalar()
        {
            Result first = Execute().Results.FirstOrDefault();
            return first != null && first.Rows.Count > 0 ? first.Rows[0][0] : null;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            Batch batch = Execute();
            return new SqlServerDataReader(batch.Results, batch.Affected, behavior.HasFlag(CommandBehavior.CloseConnection) ? Connection : null);
        }

        /// <summary>Runs every batch of the text (or the procedure), then hands output parameters their variables' values.</summary>
        private Batch Execute()
        {
            Batch batch = new Batch((SqlServerConnection)Connection, holder.Parameters.Cast<SqliteParameter>());
            try
            {
                if (CommandType == CommandType.StoredProcedure)
                    batch.Call(CommandText, null);
                else
                {
                    foreach (string text in Regex.Split(CommandText, @"^\s*GO\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline))
                    {
                        if (text.Trim().Length > 0)
                            batch.Run(text);
                    }
                }
            }
            finally
            {
                batch.Drop();
            }
            foreach (SqliteParameter parameter in holder.Parameters)
            {
                if (parameter.Direction != ParameterDirection.Input)
                    parameter.Value = batch[parameter.ParameterName];
            }
            return batch;
        }
    }
}
