// Part of the SQL Server stand-in: the tables, kept in an in-memory SQLite database made from a
// script, with the spatial test that the procedures use registered from NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;

namespace SqlServer
{
    public class Database
    {
        private readonly SqliteConnection connection = new SqliteConnection("Data Source=:memory:");

        public Database(string script)
        {
            WKTReader wkt = new WKTReader();
            connection.Open();
            // intersects(shape, shape) and intersects(shape, west, south, east, north), on
            // well-known text.
            connection.CreateFunction("intersects", (string a, string b) =>
                a != null && b != null && wkt.Read(a).Intersects(wkt.Read(b)));
            connection.CreateFunction("intersects", (string a, double west, double south, double east, double north) =>
                a != null && wkt.Read(a).Intersects(new GeometryFactory().ToGeometry(new Envelope(west, east, south, north))));
            Run(script, new Dictionary<string, object>());
        }

        /// <summary>
        /// Runs the statements with the parameters given and returns the first result set, or the
        /// count of changed rows where none returns rows.
        /// </summary>
        public ResultSet Run(string sql, IDictionary<string, object> parameters)
        {
            lock (connection)
            {
                using (SqliteCommand command = new SqliteCommand(sql, connection))
                {
                    foreach (KeyValuePair<string, object> parameter in parameters)
                    {
                        command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                    }
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        return new ResultSet(reader);
                    }
                }
            }
        }

        public ResultSet RunProcedure(string name, IDictionary<string, object> parameters)
        {
            Procedure procedure = Procedures.Find(name, parameters.Keys);
            if (procedure == null)
            {
                throw new InvalidOperationException("Could not find stored procedure '" + name + "' with the parameters ("
                    + string.Join(", ", parameters.Keys) + ").");
            }
            string sql = Regex.Replace(procedure.Sql, @"\{(@\w+)\}",
                m => TableName(parameters[m.Groups[1].Value]).Replace("]", "]]"));
            return Run(sql, parameters);
        }

        /// <summary>
        /// A layer ID stands for that layer's table prefix; any other value is the name itself.
        /// </summary>
        private string TableName(object value)
        {
            if (!(value is long))
            {
                return value.ToString();
            }
            ResultSet layer = Run("SELECT layerprefix FROM tl10Layers10 WHERE layerid = @layerid",
                new Dictionary<string, object> { { "@layerid", value } });
            if (layer.Rows.Count == 0)
            {
                throw new InvalidOperationException("Invalid layer ID " + value + ".");
            }
            return (string)layer.Rows[0][0];
        }
    }
}
