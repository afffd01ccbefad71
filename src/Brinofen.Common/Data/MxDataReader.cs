/*
 * Wraps another reader so it can be handed on as an IDataReader while every member simply calls
 * the same member of the wrapped reader. It adds no state of its own, so its results, exceptions
 * and position are those of the inner reader, and code such as DataHelper.TryGetValueFromReader,
 * which uses FieldCount, GetName, IsDBNull and GetValue, reads through it unchanged.
 */
using System;
using System.Data;

namespace Brinofen.Common.Data
{
    /// <summary>Wraps a provider's reader and hands every call on to it.</summary>
    public class MxDataReader : IDataReader
    {
        /// <summary>
        /// Set once by the constructor; each member reaches the data only through it.
        /// </summary>
        private readonly IDataReader inner;

        /// <summary>
        /// No null check is made, so a null inner shows up as a NullReferenceException on the first
        /// call.
        /// </summary>
        public MxDataReader(IDataReader inner)
        {
            this.inner = inner;
        }

        public object this[int i] { get { return inner[i]; } }
        public object this[string name] { get { return inner[name]; } }
        public int Depth { get { return inner.Depth; } }
        public bool IsClosed { get { return inner.IsClosed; } }
        public int RecordsAffected { get { return inner.RecordsAffected; } }
        public int FieldCount { get { return inner.FieldCount; } }

        /// <summary>
        /// Close and Dispose reach the inner reader, so disposing the wrapper, as a using block
        /// does, releases the underlying reader too.
        /// </summary>
        public void Close() { inner.Close(); }
        public void Dispose() { inner.Dispose(); }
        public DataTable GetSchemaTable() { return inner.GetSchemaTable(); }
        public bool NextResult() { return inner.NextResult(); }
        public bool Read() { return inner.Read(); }
        public bool GetBoolean(int i) { return inner.GetBoolean(i); }
        public byte GetByte(int i) { return inner.GetByte(i); }
        /// <summary>
        /// Buffer and offsets go through untouched, so any bounds checks are the inner reader's.
        /// </summary>
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { return inner.GetBytes(i, fieldOffset, buffer, bufferoffset, length); }
        public char GetChar(int i) { return inner.GetChar(i); }
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { return inner.GetChars(i, fieldoffset, buffer, bufferoffset, length); }
        public IDataReader GetData(int i) { return inner.GetData(i); }
        public string GetDataTypeName(int i) { return inner.GetDataTypeName(i); }
        public DateTime GetDateTime(int i) { return inner.GetDateTime(i); }
        public decimal GetDecimal(int i) { return inner.GetDecimal(i); }
        public double GetDouble(int i) { return inner.GetDouble(i); }
        public Type GetFieldType(int i) { return inner.GetFieldType(i); }
        public float GetFloat(int i) { return inner.GetFloat(i); }
        public Guid GetGuid(int i) { return inner.GetGuid(i); }
        public short GetInt16(int i) { return inner.GetInt16(i); }
        public int GetInt32(int i) { return inner.GetInt32(i); }
        public long GetInt64(int i) { return inner.GetInt64(i); }
        public string GetName(int i) { return inner.GetName(i); }
        public int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public string GetString(int i) { return inner.GetString(i); }
        public object GetValue(int i) { return inner.GetValue(i); }
        public int GetValues(object[] values) { return inner.GetValues(values); }
        public bool IsDBNull(int i) { return inner.IsDBNull(i); }
    }
}
