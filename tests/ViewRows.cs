using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Tests.Harness;

namespace Tests
{
    /// <summary>Rows of a 26Q quarter 1 statement for the view-existing tests, and what the view-existing list shows.</summary>
    internal static class ViewRows
    {
        public static void Deductee(this TestBranch b, int serial, string name)
        {
            Db.Exec("INSERT INTO deductee (branch_id, deductee_serial_no, name) VALUES (@p0, @p1, @p2)", b.Id, serial, name);
        }

        public static void Challan(this TestBranch b, int serial)
        {
            Db.Exec("INSERT INTO filed_challan (branch_id, form_id, quarter, challan_serial_no) VALUES (@p0, 2, 1, @p1)", b.Id, serial);
        }

        /// <summary>A deduction of the regular data; gives its id.</summary>
        public static int Regular(this TestBranch b, int serial, int deductee, int section = 9, int reason = 0)
        {
            return (int)Db.Scalar(
                @"INSERT INTO deduction (branch_id, form_id, quarter, deduction_serial_no, deductee_serial_no, section_id, payment_made, non_ded_reason)
                  VALUES (@p0, 2, 1, @p1, @p2, @p3, 1000, @p4) RETURNING deduction_id", b.Id, serial, deductee, section, (short)reason);
        }

        /// <summary>A deduction of the filed statement (challan null = unlinked), filed from the regular one given.</summary>
        public static void Filed(this TestBranch b, int serial, int deductee, int section = 9, int? challan = null, int? regular = null)
        {
            Db.Exec(
                @"INSERT INTO filed_deduction (branch_id, form_id, quarter, deduction_serial_no, deductee_serial_no, section_id, challan_serial_no, deduction_id)
                  VALUES (@p0, 2, 1, @p1, @p2, @p3, @p4, @p5)", b.Id, serial, deductee, section, challan, regular);
        }

        /// <summary>A saved correction (update) of a filed deduction.</summary>
        public static void Corrected(this TestBranch b, int serial)
        {
            Db.Exec("INSERT INTO correction_deduction (branch_id, form_id, quarter, deduction_serial_no, correction_status, section_id) VALUES (@p0, 2, 1, @p1, 2, 9)", b.Id, serial);
        }

        /// <summary>The serial numbers of the rows the list shows.</summary>
        public static int[] Shown(this Correction_Deduction p)
        {
            return p.Get<Repeater>("rptrExistingDeductions").Items.Cast<RepeaterItem>()
                .Select(i => int.Parse(((Label)i.FindControl("lblDedSlNo")).Text)).ToArray();
        }

        /// <summary>Ticks the rows of the serial numbers given.</summary>
        public static void Tick(this Correction_Deduction p, params int[] serials)
        {
            foreach (RepeaterItem item in p.Get<Repeater>("rptrExistingDeductions").Items)
            {
                if (serials.Contains(int.Parse(((Label)item.FindControl("lblDedSlNo")).Text)))
                    ((CheckBox)item.FindControl("chkExistingDedsSelect")).Checked = true;
            }
        }

        /// <summary>The texts a row of the list shows, cell by cell.</summary>
        public static string RowText(this Correction_Deduction p, int index)
        {
            var texts = new List<string>();
            Collect(p.Get<Repeater>("rptrExistingDeductions").Items[index], texts);
            return string.Join("|", texts);
        }

        public static string Pager(this Correction_Deduction p)
        {
            return p.Get<Label>("lblViewExistingGridStatus").Text;
        }

        public static bool Alerted(this Page p, string message)
        {
            return p.ClientScript.IsStartupScriptRegistered(typeof(BasePage), message);
        }

        private static void Collect(Control c, List<string> texts)
        {
            var text = c as ITextControl;
            if (text != null && text.Text.Trim().Length > 0)
                texts.Add(text.Text.Trim());
            foreach (Control child in c.Controls)
                Collect(child, texts);
        }
    }
}
