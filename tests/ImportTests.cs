/*
 * Tests for the Correction_Deduction page's workbook import, the error path and the cell rules
 * behind it. Each import test exports a 26Q statement through ExportTests, edits cells on the
 * Details sheet, posts the workbook as an uploaded file on a postback, and clicks Import inside
 * Site.Open. It then checks the alert, the page's controls and the correction tables. Tests that
 * seed data run inside a TestBranch and call ExportTests.Cleanup in a finally block. The last two
 * tests call the page's validators directly by name through Call, with no site opened.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI.WebControls;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>Import of a corrected workbook (a 26Q workbook exported by the page), its error path and the rules it rests on.</summary>
    public class ImportTests
    {
        /// <summary>
        /// Gives the page's FileUpload the workbook as the posted file "Corrected.xls" of a postback (the FileUpload
        /// reads Request.Files only on a postback; both are Mono's internals) and clicks Import.
        /// </summary>
        private static void Import(Correction_Deduction p, HSSFWorkbook workbook)
        {
            // Write leaves the first stream positioned at its end, so the bytes are copied into a
            // fresh stream that starts at 0 and covers the whole workbook.
            var written = new MemoryStream();
            workbook.Write(written);
            var stream = new MemoryStream(written.ToArray());
            // HttpPostedFile has no public constructor, so it is built by reflection from the file
            // name, content type, stream, offset 0 and the full stream length.
            var file = (HttpPostedFile)Activator.CreateInstance(typeof(HttpPostedFile), BindingFlags.Instance | BindingFlags.NonPublic, null,
                new object[] { "Corrected.xls", "application/vnd.ms-excel", stream, 0L, stream.Length }, null);
            p.Set("isPostBack", true);
            // The file is keyed by the FileUpload's UniqueID so that the control finds it among
            // the posted files.
            p.Request.Files.GetType().GetMethod("AddFile", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(p.Request.Files, new object[] { p.Get<FileUpload>("fileUpload").UniqueID, file });
            // The MultiView is put on view 2 before the Import handler runs.
            p.Get<MultiView>("mvDeduction").ActiveViewIndex = 2;
            p.Run("btnImportPopUp_Click");
        }

        /// <summary>The 26Q statement of ExportTests (filed deductions 1 and 3, 1 on challan 2) exported as IncomeTax; gives the Details sheet.</summary>
        private static ISheet Exported(TestBranch b, out HSSFWorkbook workbook)
        {
            // The statement is seeded with section 9, which the first test later expects as
            // section_id in correction_challan.
            ExportTests.Statement(b, FormType.Form26, 9);
            string masters;
            // The masters output is not needed here; only the workbook is kept.
            workbook = ExportTests.Export(b, FormType.Form26, "IncomeTax", out masters);
            return workbook.GetSheet("Details");
        }

        /// <summary>
        /// Flattens each correction_deduction row of the branch into "serial status paid deducted
        /// date challan name". A missing date or challan becomes "-", and rows are ordered by
        /// serial so the array compares stably.
        /// </summary>
        private static string[] Corrections(TestBranch b)
        {
            return Db.Query(@"SELECT deduction_serial_no || ' ' || correction_status || ' ' || payment_made || ' ' || total_deducted || ' '
                                     || COALESCE(to_char(payment_date, 'DD/MM/YYYY'), '-') || ' ' || COALESCE(challan_serial_no::text, '-') || ' ' || deductee_name
                                FROM correction_deduction WHERE branch_id = @p0 ORDER BY deduction_serial_no", b.Id)
                .Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]).ToArray();
        }

        [Fact]
        public void Import26QSavesTheWorkbooksAmountsAsUpdates()
        {
            using (var b = new TestBranch())
            {
                try
                {
                    HSSFWorkbook workbook;
                    ISheet details = Exported(b, out workbook);
                    // Row index 2 is the first data row (deduction 1). Cell 8 becomes
                    // total_deducted, so 157.56 shows up in the first expected string below.
                    details.GetRow(2).GetCell(8).SetCellValue(157.56);
                    // Row index 3 is deduction 3. Cell 5 becomes payment_made, giving "350.00"
                    // below.
                    details.GetRow(3).GetCell(5).SetCellValue(350);
                    Site.Open(new Opening { Branch = b.Id }, p =>
                    {
                        Import(p, workbook);
                        Assert.True(p.Alerted("2 row(s) imported from Corrected.xls."));
                        // A successful import sets this field to "0"; the missing-sheet test shows
                        // "1" when nothing was imported.
                        Assert.Equal("0", p.Get<HiddenField>("hdnIsCorrEReturnValid").Value);
                        Assert.False(p.Get<HyperLink>("hlnkOpenErrors").Visible);
                        p.Run("btnShowAll_Click");
                        Assert.Equal(new[] { "1 Update", "3 Update" }, p.Listed());
                    });
                    // Both deductions are saved with status 2. Deduction 1 keeps its date and
                    // challan 2, while deduction 3 has neither and a deducted amount of 0.00.
                    Assert.Equal(new[] { "1 2 1000.00 157.56 15/05/2023 2 Asha Rao", "3 2 350.00 0.00 - - Bala Iyer" }, Corrections(b));
                    // The challan is copied as serial 2, section 9, update indicator 2.
                    Assert.Equal("2 9 2", Db.Scalar("SELECT challan_serial_no || ' ' || section_id || ' ' || update_indicator FROM correction_challan WHERE branch_id = @p0", b.Id));
                    // The statement's correction is flagged not valid once rows have been
                    // imported, so it must be validated again.
                    Assert.Equal(false, Db.Scalar("SELECT is_valid FROM correction_statement WHERE branch_id = @p0 AND form_id = 2 AND quarter = 1 AND revise_number = 1", b.Id));
                    Assert.Equal(2L, Db.Scalar("SELECT count(*) FROM correction_deduction WHERE branch_id = @p0 AND financial_year = 2023", b.Id));
                }
                finally
                {
                    // Cleanup sits in finally so that exported rows are removed even if an
                    // assertion fails.
                    ExportTests.Cleanup(b);
                }
            }
        }

        [Fact]
        public void ImportWithErrorsListsThemAndSavesNothing()
        {
            using (var b = new TestBranch())
            {
                try
                {
                    HSSFWorkbook workbook;
                    ISheet details = Exported(b, out workbook);
                    // A fourth PAN character of X fails ValidatePAN, as CellValidatorsEdges shows.
                    details.GetRow(2).GetCell(3).SetCellValue("ABCXR1234K");
                    // 15/08/2023 lies outside quarter 1, which runs from 01/04/2023 to 30/06/2023.
                    details.GetRow(3).GetCell(6).SetCellValue("15/08/2023");
                    // Captured inside the lambda so the file can be read after the page has
                    // closed.
                    string link = null;
                    Site.Open(new Opening { Branch = b.Id }, p =>
                    {
                        Import(p, workbook);
                        Assert.True(p.Alerted("2 error(s) found in Corrected.xls. Nothing was imported."));
                        HyperLink errors = p.Get<HyperLink>("hlnkOpenErrors");
                        Assert.Equal("True View Error(s)", errors.Visible + " " + errors.Text);
                        link = errors.NavigateUrl;
                    });
                    // The error list is written under the financial year, branch id, form, quarter
                    // and an ExcelImport folder.
                    Assert.Equal("~\\UserFiles\\2023-24\\" + b.Id + "\\Correction\\Form26\\Q1\\ExcelImport\\ErrorList.html", link);
                    // The "~\" prefix is dropped and the backslashes are turned into the platform
                    // separator, so the path resolves under the application root.
                    string html = File.ReadAllText(Path.Combine(HttpRuntime.AppDomainAppPath, link.Substring(2).Replace('\\', Path.DirectorySeparatorChar)));
                    // The bad cells sit on sheet rows 3 and 4 (row indexes 2 and 3).
                    Assert.Contains("<td>3</td><td>PAN</td><td>PAN entered is not correct.", html);
                    Assert.Contains("<td>4</td><td>Paid/Credited Date</td><td>Paid/Credited Date should fall in the quarter, 01/04/2023 to 30/06/2023.</td>", html);
                    // Two bad rows block the whole import: no deduction or challan row is written.
                    Assert.Empty(Corrections(b));
                    Assert.Equal(0L, Db.Scalar("SELECT count(*) FROM correction_challan WHERE branch_id = @p0", b.Id));
                }
                finally
                {
                    ExportTests.Cleanup(b);
                }
            }
        }

        [Fact]
        public void WorkbookWithoutDetailsSheetIsReportedAndNothingSaved()
        {
            using (var b = new TestBranch())
            {
                // The workbook has only a Challans sheet, so the import finds no Details sheet.
                var workbook = new HSSFWorkbook();
                workbook.CreateSheet("Challans").CreateRow(1).CreateCell(0).SetCellValue("Sl. No.");
                Site.Open(new Opening { Branch = b.Id }, p =>
                {
                    Import(p, workbook);
                    Assert.True(p.Alerted("Corrected.xls has no Details sheet to import. Nothing was imported."));
                    Assert.Equal("1", p.Get<HiddenField>("hdnIsCorrEReturnValid").Value);
                });
                Assert.Equal(0L, Db.Scalar("SELECT count(*) FROM correction_deduction WHERE branch_id = @p0", b.Id));
            }
        }

        /// <summary>The cell rules: PAN (its fourth character), the 197 certificate, the 15CA acknowledgement, the name's serial number.</summary>
        [Fact]
        public void CellValidatorsEdges()
        {
            // A bare page is enough here because these validators are called by name with plain
            // values.
            var page = new Correction_Deduction();
            Func<string, string, string> check = (validator, value) => (string)page.Call(validator, value);
            Assert.Equal("", check("ValidatePAN", "ABCPR1234K"));
            // Lowercase input is accepted, and G is accepted as a fourth character as well as P.
            Assert.Equal("", check("ValidatePAN", "abcgr1234k"));
            Assert.StartsWith("PAN entered is not correct.\nFourth character of PAN should be either one of these", check("ValidatePAN", "ABCXR1234K"));
            // A digit in the first five characters breaks two rules at once, so both messages are
            // returned.
            string both = check("ValidatePAN", "ABC1R1234K");
            Assert.True(both.Contains("Check for First 5 characters") && both.Contains("Fourth character"), both);
            Assert.Equal("PAN entered is not correct.\nPAN should not contain blank space(s).", check("ValidatePAN", "ABCP 1234K"));

            const string Cert = "'U/S 197 Certificate No.' is not correct. ";
            // Each bad value breaks one rule. For example, "1234AB567" has 9 characters, and
            // "12345B567C" has a digit where the fifth character must be a letter.
            Assert.Equal(new[] { "", Cert + "It should be of 10 Characters.", Cert + "First 4 Characters should be numbers only.", Cert + "5th Character should be alphabet only.",
                    Cert + "Characters in 7 to 9 position should be numbers only.", Cert + "10th Character should be alphabet only." },
                new[] { "1234AB567C", "1234AB567", "123AAB567C", "12345B567C", "1234AB56CC", "1234AB5678" }.Select(x => check("ValidateCertNoUS197", x)));

            const string Length = "15CA Acknowledgement No. should be of 12-15 characters.";
            // Empty or blank input passes. Surrounding spaces are ignored, so " abc123456789 "
            // counts as 12 characters. 11 and 16 characters fail on length, and "12345678901-" has
            // a valid length but contains a hyphen.
            Assert.Equal(new[] { "", "", Length, "", "", Length, "15CA Acknowledgement No. can contain only alphabets and numbers." },
                new[] { "", "   ", "12345678901", " abc123456789 ", "123456789012345", "1234567890123456", "12345678901-" }.Select(x => check("Check15CAAckNo", x)));

            // Returns true for "(7)", "()", a bracketed word before "(7)", and text after "(7)".
            // It returns false for no brackets or for "(7a)".
            Assert.Equal(new[] { true, false, false, true, true, true },
                new[] { "Asha Rao(7)", "Asha Rao", "Asha Rao(7a)", "Asha (Rao)(7)", "Asha Rao()", "Asha Rao(7) x" }.Select(x => (bool)page.Call("CheckNameFormat", x)));
        }

        /// <summary>
        /// The duplicate passes: 1, rows of one name and PAN with another serial number; 2, rows of one serial number with
        /// another name, PAN or transporter mark; 3 (24Q), pass 1 again for real PANs only, so a placeholder PAN shared by
        /// several people is reported by pass 1 alone. RowNo is the data row index the import gives, so the messages name
        /// sheet rows from 3.
        /// </summary>
        [Fact]
        public void DuplicatePasses()
        {
            var page = new Correction_Deduction();
            System.Collections.Generic.List<ErrorList> errors = null;
            // Keeps the last error list in errors so that descriptions can be checked after the
            // codes are compared.
            Func<object, string[]> found = rows => (errors = (System.Collections.Generic.List<ErrorList>)page.Call("ValidateDuplicateRecords", rows))
                .Select(e => e.RowNo + " " + e.ColName).ToArray();
            // Rows 0 and 1 share a name and PAN but have serials 7 and 9, so pass 1 flags row 1.
            // Rows 2 and 3 share serial 8 but differ in name, PAN and transporter, so pass 2 flags
            // row 3 three times.
            Assert.Equal(new[] { "1 Deductee Serial No", "3 Name", "3 PAN", "3 Is Transporter" }, found(new[]
            {
                new DeductionForm26 { RowNo = 0, DeducteeName = "Asha", PAN = "ABCPR1234K", DeducteeSerialNo = 7 },
                new DeductionForm26 { RowNo = 1, DeducteeName = "Asha", PAN = "ABCPR1234K", DeducteeSerialNo = 9 },
                new DeductionForm26 { RowNo = 2, DeducteeName = "Bala", PAN = "ABCPI5678L", DeducteeSerialNo = 8 },
                new DeductionForm26 { RowNo = 3, DeducteeName = "Bala I", PAN = "ABCPI5678M", DeducteeSerialNo = 8, TransporterString = "Yes" }
            }.ToList()));
            // Data rows 0 and 1 are sheet rows 3 and 4.
            Assert.Contains("in reference row 3, Serial No. given is '7'; In row 4 Serial No. is given as '9'", errors[0].Description);
            // Pass 1 flags row 1 (serials 7 and 9) and row 3 (placeholder PAN, serials 10 and 11).
            // Pass 3 repeats the check for real PANs only, so row 1 is flagged again as "Employee
            // Serial No." and row 3 is not.
            Assert.Equal(new[] { "1 Employee Serial No", "3 Employee Serial No", "1 Employee Serial No." }, found(new[]
            {
                new DeductionForm24 { RowNo = 0, EmployeeName = "Asha", PAN = "ABCPR1234K", EmployeeSerialNO = 7 },
                new DeductionForm24 { RowNo = 1, EmployeeName = "Asha", PAN = "ABCPR1234K", EmployeeSerialNO = 9 },
                new DeductionForm24 { RowNo = 2, EmployeeName = "Dev", PAN = "PANNOTAVBL", EmployeeSerialNO = 10 },
                new DeductionForm24 { RowNo = 3, EmployeeName = "Dev", PAN = "PANNOTAVBL", EmployeeSerialNO = 11 }
            }.ToList()));
        }
    }
}
