/*
 * Inserts the rows that the export and form tests read: deductees, filed challans and filed
 * deductions, each keyed by the test branch's id through Db.Exec. Deduction builds its column list
 * from six fixed columns plus the name/value pairs it is passed. Each value binds to the
 * placeholder of the same position.
 */
using System.Linq;
using Jalsano.Framework;
using Tests.Harness;

namespace Tests
{
    /// <summary>Deductees and a filed statement's challans and deductions of a test branch.</summary>
    internal static class Filed
    {
        public static void Deductee(TestBranch b, int serial, string name, string pan, bool employee = false)
        {
            // employee defaults to false, so only callers that pass true create a deductee flagged
            // as an employee.
            Db.Exec("INSERT INTO deductee (branch_id, deductee_serial_no, name, pan, is_employee) VALUES (@p0, @p1, @p2, @p3, @p4)",
                b.Id, serial, name, pan, employee);
        }

        public static void Challan(TestBranch b, FormType form, Quarter quarter, int serial)
        {
            // The form and quarter enums are stored as shorts.
            Db.Exec("INSERT INTO filed_challan (branch_id, form_id, quarter, challan_serial_no) VALUES (@p0, @p1, @p2, @p3)",
                b.Id, (short)form, (short)quarter, serial);
        }

        /// <summary>A filed deduction; further columns are given as name, value, name, value, ...</summary>
        public static void Deduction(TestBranch b, FormType form, Quarter quarter, int serial, int deductee, int section, params object[] more)
        {
            // Names come from the even positions of more, after the six fixed columns. For
            // example, ("payment_made", 200m) adds payment_made as the seventh column.
            var names = new[] { "branch_id", "form_id", "quarter", "deduction_serial_no", "deductee_serial_no", "section_id" }
                .Concat(more.Where((x, i) => i % 2 == 0).Cast<string>()).ToArray();
            // Values come from the odd positions, in the same order as the names, so 200m lands at
            // index 6.
            var values = new object[] { b.Id, (short)form, (short)quarter, serial, deductee, section }
                .Concat(more.Where((x, i) => i % 2 == 1)).ToArray();
            // One placeholder is generated per name, @p0 to @pN-1, and Db.Command binds the values
            // in the same order.
            Db.Exec("INSERT INTO filed_deduction (" + string.Join(", ", names) + ") VALUES ("
                + string.Join(", ", names.Select((x, i) => "@p" + i)) + ")", values);
        }
    }
}
