// Part of the SQL Server stand-in: one stored procedure, as the parameter names it takes and the
// SQLite statements it runs. A "{@name}" in the statements stands for a table name: the value of
// that parameter, or, where the value is a layer ID, that layer's prefix.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SqlServer
{
    public class Procedure
    {
        public Procedure(string name, string parameters, string sql)
        {
            Name = name;
            Parameters = parameters.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Sql = sql;
        }

        public string Name { get; }

        public string[] Parameters { get; }

        public string Sql { get; }

        /// <summary>
        /// True when the call names this procedure and passes exactly its parameters.
        /// </summary>
        public bool Matches(string name, IEnumerable<string> parameters)
        {
            return string.Equals(Name, name, StringComparison.OrdinalIgnoreCase)
                && parameters.OrderBy(p => p, StringComparer.OrdinalIgnoreCase)
                    .SequenceEqual(Parameters.OrderBy(p => p, StringComparer.OrdinalIgnoreCase), StringComparer.OrdinalIgnoreCase);
        }
    }
}
