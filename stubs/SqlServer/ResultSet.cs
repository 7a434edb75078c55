// Part of the SQL Server stand-in: the rows of one SQLite result with a SQL Server type for each
// column, taken from the column's declared type, else from its values.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    public class ResultSet
    {
        private static readonly string[] declaredTypes = { "INT", "BIGINT", "BIT", "FLOAT", "NVARCHAR", "GEOMETRY", "GEOGRAPHY" };

        public ResultSet(SqliteDataReader reader)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                Names.Add(reader.GetName(i));
                Types.Add(reader.GetDataTypeName(i).ToUpperInvariant());
            }
            while (reader.Read())
            {
                object[] row = new object[reader.FieldCount];
                reader.GetValues(row);
                Rows.Add(row);
            }
            for (int i = 0; i < Types.Count; i++)
            {
                if (!declaredTypes.Contains(Types[i]))
                {
                    object value = Rows.Select(row => row[i]).FirstOrDefault(v => v != DBNull.Value);
                    Types[i] = value is long number ? (number == (int)number ? "INT" : "BIGINT") : value is double ? "FLOAT" : "NVARCHAR";
                }
            }
            Count = reader.FieldCount == 0 ? reader.RecordsAffected : Rows.Count;
        }

        public List<string> Names { get; } = new List<string>();

        public List<string> Types { get; } = new List<string>();

        public List<object[]> Rows { get; } = new List<object[]>();

        /// <summary>
        /// The rows returned, or the rows changed where the statements return none.
        /// </summary>
        public int Count { get; }
    }
}
