/*
 * These tests seed a filed quarter-1 statement for a fresh branch and press the bulk-export button
 * of the deduction correction page through Site.Open. They then read back the .xls workbook, the
 * masters text file and its zip from the branch's export folder. Statement must run before Export,
 * because the page reads the rows it inserts. Row and Column flatten the Details sheet and the
 * lookup sheets into strings, which are compared with expected values. Each test that writes files
 * deletes the branch's folder in a finally block through Cleanup, and TestBranch then deletes the
 * branch row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using Jalsano.Framework;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>Export of the pending updates to the template workbook and the masters list (26Q, then the 24Q and 27Q layouts).</summary>
    public class ExportTests
    {
        /// <summary>
        /// Quarter1 of the form: deductees 7 and 8 (employees for 24Q) and 9 (in no deduction), challan 2,
        /// filed deduction 1 of deductee 7 with every value, 2 and 3 of deductee 8 with few.
        /// </summary>
        internal static void Statement(TestBranch b, FormType form, int section)
        {
            // The batch header comes first. Export reads only the quarter-1 folder, so every row
            // here is quarter 1.
            b.AddBatchHeader(form, Quarter.Quarter1);
            // The employee flag is set only for 24Q, where the masters list entry of an employee
            // carries a " - " suffix.
            Filed.Deductee(b, 7, "Asha Rao", "ABCPR1234K", form == FormType.Form24);
            Filed.Deductee(b, 8, "Bala Iyer", "ABCPI5678L", form == FormType.Form24);
            // Deductee 9 gets no deduction, so the tests check that it never reaches the masters
            // list.
            Filed.Deductee(b, 9, "Chandra Das", "ABCPD1111M");
            Filed.Challan(b, form, Quarter.Quarter1, 2);
            // Deduction 1 sets every optional column as name/value pairs, so every exported column
            // has a value. The tax rate of 10.5 and the total of 105.04 are stored as given, not
            // computed.
            Filed.Deduction(b, form, Quarter.Quarter1, 1, 7, section,
                "challan_serial_no", 2, "payment_made", 1000m, "payment_date", new DateTime(2023, 5, 15), "income_tax_rate", 10m, "income_tax", 100m,
                "surcharge_rate", 1m, "surcharge", 1m, "education_cess_rate", 4m, "education_cess", 4.04m, "tax_rate", 10.5m, "total_deducted", 105.04m,
                "deducted_date", new DateTime(2023, 5, 20), "non_ded_reason", (short)1, "is_book_entry", true, "cert_no", "1234AB567C",
                "tds_rate_as_per", "A", "ack_no", "123456789012", "remittance_id", 16, "country_id", 44, "is_grossing_up", true,
                "email_ded", "a@b.in", "contact_no_ded", "9800000000", "address_ded", "Pune", "ident_num_ded", "X1");
            // Deductions 2 and 3 set only payment_made, so their date, challan and remark cells
            // export blank and their book entry exports as "No".
            Filed.Deduction(b, form, Quarter.Quarter1, 2, 8, section, "payment_made", 200m);
            Filed.Deduction(b, form, Quarter.Quarter1, 3, 8, section, "payment_made", 300m);
        }

        /// <summary>
        /// A missing row or cell reads as "". Numbers are printed with the invariant culture, so
        /// 105.04 stays "105.04" and 1000.0 becomes "1000".
        /// </summary>
        private static string Cell(IRow row, int column)
        {
            ICell cell = row == null ? null : row.GetCell(column);
            return cell == null ? "" : cell.CellType == CellType.Numeric ? cell.NumericCellValue.ToString(CultureInfo.InvariantCulture) : cell.StringCellValue;
        }

        private static List<string> Column(ISheet sheet, int column)
        {
            // Scans rows 0 to LastRowNum and drops empty cells, so gaps and missing rows do not
            // appear in the list.
            return Enumerable.Range(0, sheet.LastRowNum + 1).Select(r => Cell(sheet.GetRow(r), column)).Where(x => x != "").ToList();
        }

        /// <summary>Runs the export of the pending updates "3,1" with the type from the bulk view.</summary>
        private static void RunExport(Correction_Deduction p, string type)
        {
            // Index 2 is the bulk-update view, the one btnExport_Click works from.
            p.Get<MultiView>("mvDeduction").ActiveViewIndex = 2;
            p.Hidden("hdnUpdateItems", "3,1");
            // The type is picked by its text, because the tests know the display text and not the
            // item value.
            p.Get<DropDownList>("ddlBlkUpdateType").SelectedValue = p.Get<DropDownList>("ddlBlkUpdateType").Items.FindByText(type).Value;
            p.Run("btnExport_Click");
        }

        /// <summary>The folder that the export of quarter 1 of the form writes to.</summary>
        private static string ExportFolder(TestBranch b, FormType form)
        {
            // Path layout: UserFiles, the financial-year folder, the branch id, Correction, the
            // form's enum name, Q1 and ExcelExport. Cleanup deletes this path from the branch
            // level down.
            return Path.Combine(HttpRuntime.AppDomainAppPath, "UserFiles", "2023-24", b.Id.ToString(), "Correction", form.ToString(), "Q1", "ExcelExport");
        }

        /// <summary>Exports the pending updates "3,1" with the type; gives the workbook and the masters list.</summary>
        internal static HSSFWorkbook Export(TestBranch b, FormType form, string type, out string masters)
        {
            Site.Open(new Opening { Branch = b.Id, Form = form }, p =>
            {
                RunExport(p, type);
                // Both links visible with these texts means the page saved the workbook and the
                // masters list.
                Assert.Equal(new[] { "True|Save Exported File", "True|Save Masters List File" },
                    new[] { "hlnkOpenErrors", "hlnkMastersList" }.Select(id => p.Get<HyperLink>(id).Visible + "|" + p.Get<HyperLink>(id).Text));
                // After a successful export the page resets the type drop-down to its first item.
                Assert.Equal(0, p.Get<DropDownList>("ddlBlkUpdateType").SelectedIndex);
            });
            string folder = ExportFolder(b, form);
            masters = File.ReadAllText(Path.Combine(folder, "Masters_List.txt"));
            // The zip must hold exactly one entry, named Masters_List.txt.
            using (var zip = Ionic.Zip.ZipFile.Read(Path.Combine(folder, "Masters_List.zip")))
                Assert.Equal(new[] { "Masters_List.txt" }, zip.EntryFileNames);
            // The file name joins the form's enum name and the type, so Form26 with IncomeTax
            // gives Corr_Deduction_Form26_IncomeTax.xls. FailedExportLeavesRunningExcelAlone
            // blocks that same name with a folder.
            using (var file = File.OpenRead(Path.Combine(folder, "Corr_Deduction_" + form + "_" + type + ".xls")))
                return new HSSFWorkbook(file);
        }

        /// <summary>The cells of a Details row (by row index) as "header=value" (headers on row index 1), by column.</summary>
        private static string[] Row(HSSFWorkbook workbook, int row)
        {
            ISheet details = workbook.GetSheet("Details");
            // Row 1 holds the headers, so each column pairs its header with the cell below it. For
            // example, column 5 of row 2 reads "Amount of Payment=1000". The column count comes
            // from the header row, so trailing data cells without a header are ignored.
            return Enumerable.Range(0, details.GetRow(1).LastCellNum).Select(c => Cell(details.GetRow(1), c) + "=" + Cell(details.GetRow(row), c)).ToArray();
        }

        internal static void Cleanup(TestBranch b)
        {
            // Deletes the whole branch folder recursively, which includes exports of every form
            // and quarter for that branch.
            string branchFolder = Path.Combine(HttpRuntime.AppDomainAppPath, "UserFiles", "2023-24", b.Id.ToString());
            if (Directory.Exists(branchFolder))
                Directory.Delete(branchFolder, true);
        }

        [Fact]
        public void Export26QWritesWorkbookAndMastersList()
        {
            using (var b = new TestBranch())
            {
                try
                {
                    // Section id 9 is the 26Q section that exports as "194C(94C)" in the expected
                    // row.
                    Statement(b, FormType.Form26, 9);
                    string masters;
                    HSSFWorkbook workbook = Export(b, FormType.Form26, "IncomeTax", out masters);

                    // Row 2 is the first data row; row 0 holds the title checked below. The remark
                    // is the text for reason 1, and is_book_entry true shows as "Yes".
                    Assert.Equal(new[] { "Correction Type=Add", "Sl. No.=1", "Name (ID)=Asha Rao(7)", "PAN=ABCPR1234K", "Section=194C(94C)",
                        "Amount of Payment=1000", "Paid/Credited Date=15/05/2023", "Tax Rate=10.5", "Tax Deducted=105.04", "Tax Deducted Date=20/05/2023",
                        "Income Tax Rate=10", "Income Tax=100", "Surcharge Rate=1", "Surcharge=1", "Cess Rate=4", "Cess=4.04", "Challan No.=2",
                        "Remarks for Deduction=LOWER DEDUCTION/NO DEDUCTION U/S 197", "Book Entry=Yes", "197 Cert No./ 15G/15H UIN=1234AB567C" }, Row(workbook, 2));
                    Assert.Equal("Deduction correction - Form 26Q - IncomeTax", Cell(workbook.GetSheet("Details").GetRow(0), 0));
                    // The import reads the name back with CheckNameFormat.
                    Assert.True((bool)new Correction_Deduction().Call("CheckNameFormat", Row(workbook, 2)[2].Substring("Name (ID)=".Length)));
                    string[] third = Row(workbook, 3);
                    // Columns 1, 2, 5, 6, 16, 17 and 18 of deduction 3. Its unset date, challan
                    // and remark come out blank, and its unset book entry comes out as "No".
                    Assert.Equal(new[] { "Sl. No.=3", "Name (ID)=Bala Iyer(8)", "Amount of Payment=300", "Paid/Credited Date=", "Challan No.=", "Remarks for Deduction=", "Book Entry=No" },
                        new[] { 1, 2, 5, 6, 16, 17, 18 }.Select(c => third[c]));
                    // Only deductions 1 and 3 are exported, so no row 4 exists and deduction 2 is
                    // left out.
                    Assert.Null(workbook.GetSheet("Details").GetRow(4));

                    // The Section sheet must list the sections of form_id 2, except 194I, in
                    // section_id order, each written as "name(tax)".
                    var sections = Db.Query("SELECT section_name || '(' || tax_name || ')' FROM tax_section WHERE form_id = 2 AND section_name <> '194I' ORDER BY section_id");
                    Assert.Equal(sections.Rows.Cast<DataRow>().Select(r => (string)r[0]), Column(workbook.GetSheet("Section"), 1));
                    // The remarks lookup holds the readable names of NonDeductionReasonForForm26,
                    // in the order of the table that EnumConvertor builds.
                    Assert.Equal(EnumConvertor.ToDataTable(typeof(NonDeductionReasonForForm26), typeof(HumanReadableAttribute)).Rows.Cast<DataRow>().Select(r => (string)r["Name"]),
                        Column(workbook.GetSheet("Remarks_For_Deduction"), 2));
                    // Only the one filed challan, serial 2, is offered.
                    Assert.Equal(new[] { "2" }, Column(workbook.GetSheet("Challan_Serial_No"), 3));
                    // For 26Q both the Remittance and Country sheets exist but are empty, so the
                    // sum of their row counts is 0.
                    Assert.Equal(0, workbook.GetSheet("Remittance").PhysicalNumberOfRows + workbook.GetSheet("Country").PhysicalNumberOfRows);
                    Assert.Equal(6, workbook.NumberOfSheets);
                    // All six sheets must be protected, so the workbook cannot be edited outside
                    // its input cells.
                    Assert.All(Enumerable.Range(0, 6), i => Assert.True(workbook.GetSheetAt(i).Protect));

                    Assert.Contains("Asha Rao(7)", masters);
                    Assert.Contains("Bala Iyer(8)", masters);
                    Assert.DoesNotContain("Chandra", masters);
                }
                finally
                {
                    // Runs in finally so that a failed assertion still removes the exported files.
                    Cleanup(b);
                }
            }
        }

        /// <summary>
        /// The 24Q and 27Q layouts: each value under its header, the status of the type (IncomeTax is Add,
        /// Surcharge Update, the others Delete), the 24Q masters list of employees, the 27Q lookup sheets.
        /// </summary>
        [Theory]
        [InlineData(FormType.Form24, "Surcharge")]
        [InlineData(FormType.Form27, "TaxDeducted")]
        public void Export24QAnd27QLayouts(FormType form, string type)
        {
            using (var b = new TestBranch())
            {
                try
                {
                    // Section id 2 is used for 24Q and 19 for 27Q. They export as "192(92B)" and
                    // "195(195)".
                    Statement(b, form, form == FormType.Form24 ? 2 : 19);
                    string masters;
                    HSSFWorkbook workbook = Export(b, form, type, out masters);

                    // The correction type follows the chosen type: Surcharge gives Update and
                    // TaxDeducted gives Delete. In these layouts the Challan No. column moves to
                    // the end, and 24Q names its surcharge column "Surcharge Amount".
                    var expected = new List<string> { "Correction Type=" + (form == FormType.Form24 ? "Update" : "Delete"), "Sl. No.=1", "Name (ID)=Asha Rao(7)", "PAN=ABCPR1234K",
                        "Section=" + (form == FormType.Form24 ? "192(92B)" : "195(195)"), "Amount of Payment=1000", "Paid/Credited Date=15/05/2023", "Tax Rate=10.5",
                        "Tax Deducted=105.04", "Tax Deducted Date=20/05/2023", "Income Tax Rate=10", "Income Tax=100", "Surcharge Rate=1",
                        (form == FormType.Form24 ? "Surcharge Amount=1" : "Surcharge=1"), "Cess Rate=4", "Cess=4.04",
                        "Remarks for Deduction=LOWER DEDUCTION/NO DEDUCTION U/S 197", "Book Entry=Yes", "197 Cert No./ 15G/15H UIN=1234AB567C", "Challan No.=2" };
                    // 27Q adds nine foreign-payment columns. The stored remittance and country ids
                    // export as the names read from those tables.
                    if (form == FormType.Form27)
                        expected.AddRange(new[] { "TDS Rate As Per=A", "15CA Ack.No.=123456789012", "Nature of Remittance=Dividend", "Country Residence=United Kingdom",
                            "Grossing up Indicator=Yes", "Email ID=a@b.in", "Contact Number=9800000000", "Address of Ded=Pune", "Identification number=X1" });
                    Assert.Equal(expected, Row(workbook, 2));
                    // The second data row is still deduction 3, as in 26Q.
                    Assert.Equal("Sl. No.=3", Row(workbook, 3)[1]);

                    // The 24Q entry ends in " - " because deductee 7 is flagged as an employee for
                    // that form.
                    Assert.Contains(form == FormType.Form24 ? "Asha Rao(7) - " : "Asha Rao(7)", masters);
                    Assert.DoesNotContain("Chandra", masters);
                    if (form == FormType.Form27)
                    {
                        // The Remittance sheet lists every particulars value in remittance_id
                        // order, in column 4. The Country sheet lists every country_name
                        // alphabetically, in column 5.
                        Assert.Equal(Db.Query("SELECT particulars FROM remittance ORDER BY remittance_id").Rows.Cast<DataRow>().Select(r => (string)r[0]),
                            Column(workbook.GetSheet("Remittance"), 4));
                        Assert.Equal(Db.Query("SELECT country_name FROM country ORDER BY country_name").Rows.Cast<DataRow>().Select(r => (string)r[0]),
                            Column(workbook.GetSheet("Country"), 5));
                    }
                }
                finally
                {
                    Cleanup(b);
                }
            }
        }

        /// <summary>
        /// An export that fails (a folder stands where the workbook goes) shows its error, and an Excel process that
        /// was running before it goes on running.
        /// </summary>
        [Fact]
        public void FailedExportLeavesRunningExcelAlone()
        {
            // Each run gets its own temporary folder holding a copy of /bin/sleep named Excel.
            // Started with "60", it is a process named Excel that runs for sixty seconds unless it
            // is ended.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), excel = Path.Combine(folder, "Excel");
            Directory.CreateDirectory(folder);
            File.Copy("/bin/sleep", excel);
            // The copied file is made executable before it is started.
            System.Diagnostics.Process.Start("chmod", "+x " + excel).WaitForExit();
            // Started before the export, so it stands for an Excel process the user already had
            // running.
            var running = System.Diagnostics.Process.Start(excel, "60");
            using (var b = new TestBranch())
            {
                try
                {
                    Statement(b, FormType.Form26, 9);
                    // A directory with the workbook's exact file name makes the export fail when
                    // it tries to write the file.
                    Directory.CreateDirectory(Path.Combine(ExportFolder(b, FormType.Form26), "Corr_Deduction_Form26_IncomeTax.xls"));
                    Site.Open(new Opening { Branch = b.Id }, p =>
                    {
                        RunExport(p, "IncomeTax");
                        Assert.True(p.Get<HyperLink>("hlnkOpenErrors").Visible);
                        // The error link is shown, and its text is the message the page alerted.
                        Assert.True(p.Alerted(p.Get<HyperLink>("hlnkOpenErrors").Text));
                    });
                    // The export failed, yet the earlier process is still alive.
                    Assert.False(running.HasExited);
                }
                finally
                {
                    Cleanup(b);
                    // The process is killed only if it is still running, and the temporary folder
                    // holding its executable is deleted afterwards.
                    if (!running.HasExited)
                        running.Kill();
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void ExportWithoutTypeAsksForIt()
        {
            using (var b = new TestBranch())
            {
                Site.Open(new Opening { Branch = b.Id }, p =>
                {
                    // No type is selected in the drop-down before the button runs.
                    p.Get<MultiView>("mvDeduction").ActiveViewIndex = 2;
                    p.Run("btnExport_Click");
                    Assert.True(p.Alerted("Please select Correction Type"));
                    Assert.True(p.Get<ModalPopupExtender>("popUpBlkUpdate").Get<bool>("Shown"));
                    Assert.False(p.Get<HyperLink>("hlnkOpenErrors").Visible);
                    // The branch folder must not exist, so the page returned before creating any
                    // export path. That is also why this test needs no Cleanup.
                    Assert.False(Directory.Exists(Path.Combine(HttpRuntime.AppDomainAppPath, "UserFiles", "2023-24", b.Id.ToString())));
                });
            }
        }
    }
}
