using System;
using System.Configuration;
using System.Data;
using Jalsano.Framework;
using Npgsql;

namespace Tests.Harness
{
    /// <summary>Rows for the tests: SQL with values as parameters @p0, @p1, ... on the site's connection string.</summary>
    public static class Db
    {
        private static readonly Random random = new Random();

        public static string ConnectionString
        {
            get
            {
                var cs = ConfigurationManager.ConnectionStrings["TDS"];
                return cs != null ? cs.ConnectionString : "Host=127.0.0.1;Port=5432;Database=tdscorrection;Username=tds;Password=tds";
            }
        }

        /// <summary>A branch id that no other test uses, so each test's rows are its own.</summary>
        public static int NewBranch()
        {
            lock (random)
                return random.Next(100000, 900000);
        }

        public static int Exec(string sql, params object[] args)
        {
            using (var con = Open())
            using (var cmd = Command(con, sql, args))
                return cmd.ExecuteNonQuery();
        }

        public static object Scalar(string sql, params object[] args)
        {
            using (var con = Open())
            using (var cmd = Command(con, sql, args))
                return cmd.ExecuteScalar();
        }

        public static DataTable Query(string sql, params object[] args)
        {
            using (var con = Open())
            using (var cmd = Command(con, sql, args))
            using (var reader = cmd.ExecuteReader())
            {
                var table = new DataTable();
                table.Load(reader);
                return table;
            }
        }

        private static NpgsqlConnection Open()
        {
            var con = new NpgsqlConnection(ConnectionString);
            con.Open();
            return con;
        }

        private static NpgsqlCommand Command(NpgsqlConnection con, string sql, object[] args)
        {
            var cmd = new NpgsqlCommand(sql, con);
            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.AddWithValue("p" + i, args[i] ?? DBNull.Value);
            return cmd;
        }
    }
}

namespace Tests.Harness
{
    /// <summary>
    /// A branch row for a test (a fresh id unless one is given); disposing it deletes the branch, and with it every
    /// row of the branch, when the test made it.
    /// </summary>
    public sealed class TestBranch : IDisposable
    {
        public readonly int Id;
        private readonly bool created;

        public TestBranch(int id = 0)
        {
            Id = id > 0 ? id : Db.NewBranch();
            created = Db.Exec("INSERT INTO branch (branch_id, branch_code, branch_name) VALUES (@p0, @p1, 'test') ON CONFLICT DO NOTHING", Id, "T" + Id) == 1;
        }

        /// <summary>Adds a statement (batch header) of the branch and returns its id.</summary>
        public int AddBatchHeader(FormType form, Quarter quarter, CorrectionStatus status = CorrectionStatus.Normal)
        {
            return (int)Db.Scalar("INSERT INTO batch_header (branch_id, form_id, quarter, correction_status) VALUES (@p0, @p1, @p2, @p3) RETURNING batch_header_id",
                Id, (short)form, (short)quarter, (short)status);
        }

        public void Dispose()
        {
            if (created)
                Db.Exec("DELETE FROM branch WHERE branch_id = @p0", Id);
        }
    }
}
