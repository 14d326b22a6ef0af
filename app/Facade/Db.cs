using System;
using System.Configuration;
using System.Data;
using Npgsql;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Runs the facades' SQL against the site's database (connection string "TDS" of Web.config).
    /// Values always travel as parameters (@name in the SQL).
    /// </summary>
    internal static class Db
    {
        internal static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["TDS"].ConnectionString; }
        }

        /// <summary>The parameter @name; null is sent as SQL NULL.</summary>
        internal static NpgsqlParameter Param(string name, object value)
        {
            return new NpgsqlParameter(name, value ?? DBNull.Value);
        }

        /// <summary>
        /// The rows of a query. Each column has the name the query gives it and the type the
        /// database returns (integer int, smallint short, numeric decimal, date DateTime, boolean
        /// bool, text string); the table has no constraints.
        /// </summary>
        internal static DataTable Query(string sql, params NpgsqlParameter[] parameters)
        {
            using (var connection = new NpgsqlConnection(ConnectionString))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                command.Parameters.AddRange(parameters);
                connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    var table = new DataTable();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                    }
                    var values = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        reader.GetValues(values);
                        table.Rows.Add(values);
                    }
                    return table;
                }
            }
        }

        /// <summary>The first column of the first row, or null when there is no row.</summary>
        internal static object Scalar(string sql, params NpgsqlParameter[] parameters)
        {
            using (var connection = new NpgsqlConnection(ConnectionString))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                command.Parameters.AddRange(parameters);
                connection.Open();
                object value = command.ExecuteScalar();
                return value == DBNull.Value ? null : value;
            }
        }

        /// <summary>Runs a statement; gives the number of rows it changed.</summary>
        internal static int Execute(string sql, params NpgsqlParameter[] parameters)
        {
            using (var connection = new NpgsqlConnection(ConnectionString))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                command.Parameters.AddRange(parameters);
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }
    }
}
