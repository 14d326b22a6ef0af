/*
 * Statement writes a test branch's deductees, filed challans, filed deductions and saved
 * corrections for quarter 1 of one form straight into the database. Each builder returns the same
 * instance so calls chain, and Corrections reads the saved rows back. PageSteps adds extension
 * methods that let tests run handlers, set and read text boxes and drop-downs, and read the
 * corrections list of a Correction_Deduction page. Corrected joins the filed deduction to its
 * deductee, so the deductee and the filed row must be written before it. Dispose hands cleanup to
 * the owned TestBranch.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Jalsano.Framework;
using Tests.Harness;

namespace Tests
{
    /// <summary>A filed statement of a test branch (quarter 1 of a form): deductees, challans, deductions and corrections.</summary>
    public sealed class Statement : IDisposable
    {
        public readonly TestBranch Branch = new TestBranch();
        public readonly FormType Form;

        public Statement(FormType form = FormType.Form26)
        {
            Form = form;
        }

        public int Id
        {
            get { return Branch.Id; }
        }

        /// <summary>
        /// Builds what Site.Open needs to open the page on this statement's branch and form.
        /// </summary>
        public Opening Opening(int year = 2023)
        {
            return new Opening { Branch = Id, Form = Form, Year = year };
        }

        public Statement Deductee(int serial, string name, string pan, bool transporter = false)
        {
            Db.Exec("INSERT INTO deductee (branch_id, deductee_serial_no, name, pan, is_transporter) VALUES (@p0, @p1, @p2, @p3, @p4)", Id, serial, name, pan, transporter);
            return this;
        }

        /// <summary>
        /// rtBranch is stored as rt_branch_code; the edit page reports a non-empty code as the
        /// branch the deduction is under.
        /// </summary>
        public Statement Challan(int serial, decimal total, string rtBranch = "")
        {
            Db.Exec("INSERT INTO filed_challan (branch_id, form_id, quarter, challan_serial_no, challan_total, rt_branch_code) VALUES (@p0, @p1, 1, @p2, @p3, @p4)",
                Id, (short)Form, serial, total, rtBranch);
            return this;
        }

        /// <summary>A filed deduction paid on 10/05/2023 (the tax deducted on the same day, at 10%).</summary>
        public Statement Filed(int serial, int deductee, int section, int? challan, decimal payment, decimal tax)
        {
            // @p7 fills both income_tax and total_deducted, and both rates are fixed at 10
            // whatever tax is given; challan is nullable so a deduction can be filed without a
            // challan serial.
            Db.Exec(@"INSERT INTO filed_deduction (branch_id, form_id, quarter, deduction_serial_no, deductee_serial_no, section_id, challan_serial_no,
                        payment_made, payment_date, income_tax_rate, income_tax, tax_rate, total_deducted, deducted_date)
                      VALUES (@p0, @p1, 1, @p2, @p3, @p4, @p5, @p6, DATE '2023-05-10', 10, @p7, 10, @p7, DATE '2023-05-10')",
                Id, (short)Form, serial, deductee, section, challan, payment, tax);
            return this;
        }

        /// <summary>A saved correction of the filed deduction with that serial number, under the status.</summary>
        public Statement Corrected(int serial, CorrectionStatus status, decimal payment, decimal tax)
        {
            // Copies keys, section, challan and payment date from the filed row and the deductee's
            // name and PAN through the join, while payment and tax come from the arguments. Serial
            // is passed last, as @p5, for the WHERE. With no filed deduction of that serial, the
            // SELECT yields nothing and no row is inserted.
            Db.Exec(@"INSERT INTO correction_deduction (branch_id, form_id, quarter, deduction_serial_no, correction_status, filed_deduction_id,
                        deductee_serial_no, deductee_name, deductee_pan, section_id, challan_serial_no, payment_made, payment_date, total_deducted)
                      SELECT branch_id, form_id, quarter, deduction_serial_no, @p2, filed_deduction_id, fd.deductee_serial_no, d.name, d.pan,
                             section_id, challan_serial_no, @p3, payment_date, @p4
                        FROM filed_deduction fd JOIN deductee d USING (branch_id, deductee_serial_no)
                       WHERE branch_id = @p0 AND form_id = @p1 AND deduction_serial_no = @p5",
                Id, (short)Form, (short)status, payment, tax, serial);
            return this;
        }

        /// <summary>"serial status tax" of each saved correction, by serial number.</summary>
        public string[] Corrections()
        {
            // Status appears as its numeric code, since Corrected stores the short cast of the
            // enum.
            return Db.Query("SELECT deduction_serial_no || ' ' || correction_status || ' ' || total_deducted FROM correction_deduction WHERE branch_id = @p0 ORDER BY 1", Id)
                .Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]).ToArray();
        }

        public void Dispose()
        {
            Branch.Dispose();
        }
    }

    public static class PageSteps
    {
        /// <summary>Calls a handler as the markup wires it (sender the page, empty event arguments, unless given).</summary>
        public static void Run(this Correction_Deduction p, string handler, params object[] args)
        {
            // With no extra arguments the handler gets the page as sender and EventArgs.Empty; any
            // given arguments replace both, so callers pass the full list.
            p.Call(handler, args.Length == 0 ? new object[] { p, EventArgs.Empty } : args);
        }

        public static void Text(this Correction_Deduction p, string id, string text)
        {
            p.Get<TextBox>(id).Text = text;
        }

        public static string Text(this Correction_Deduction p, string id)
        {
            return p.Get<TextBox>(id).Text;
        }

        public static void Select(this Correction_Deduction p, string id, string value)
        {
            p.Get<DropDownList>(id).SelectedValue = value;
        }

        /// <summary>The rows of the corrections list: "serial status" each.</summary>
        public static string[] Listed(this Correction_Deduction p)
        {
            // Rows come in repeater order, so tests compare against the order in which the page
            // bound them.
            return p.Get<Repeater>("rptrUpdatedDeductions").Items.Cast<RepeaterItem>()
                .Select(i => ((Label)i.FindControl("lblDedSerialNo")).Text + " " + ((Label)i.FindControl("lblCorrType")).Text).ToArray();
        }
    }
}
