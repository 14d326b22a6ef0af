/*
 * Reads the Details sheet of a corrected .xls workbook back into the filed deduction statement of
 * the session's branch and the page's form and quarter. Correction_Import_Excel opens the sheet,
 * and ReadImportRows turns each non-blank row into the form's row type while it collects cell
 * errors. The duplicate check and the lookups of each row's deduction and challan in the stored
 * statement then add their errors. Only when the error list is empty does CorrectionRecordBuilder
 * build records that CorrectionFacade saves. Two orders hold it together: RowNo is the sheet row
 * index minus two, and each ToDataTable row is paired with its import row by position.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

public partial class Correction_Deduction : BasePage
{
    /// <summary>The amount columns of the Details sheet (24Q names the surcharge "Surcharge Amount").</summary>
    private static readonly Dictionary<string, Action<DeductionImportRow, double>> importAmounts = new Dictionary<string, Action<DeductionImportRow, double>>
    {
        { "Amount of Payment", (row, value) => row.PaymentMade = value },
        { "Tax Deducted", (row, value) => row.TaxDeducted = value },
        { "Income Tax", (row, value) => row.IncomeTax = value },
        { "Surcharge", (row, value) => row.Surcharge = value },
        { "Surcharge Amount", (row, value) => row.Surcharge = value },
        { "Cess", (row, value) => row.EducationCess = value }
    };

    /// <summary>The rate columns of the Details sheet.</summary>
    private static readonly Dictionary<string, Action<DeductionImportRow, double>> importRates = new Dictionary<string, Action<DeductionImportRow, double>>
    {
        { "Tax Rate", (row, value) => row.TaxDeductedRate = value },
        { "Income Tax Rate", (row, value) => row.IncomeTaxRate = value },
        { "Surcharge Rate", (row, value) => row.SurchargeRate = value },
        { "Cess Rate", (row, value) => row.EducationCessRate = value }
    };

    /// <summary>
    /// Imports the Details sheet of a corrected workbook, in the layout btnExport_Click writes (a title on row 1, the
    /// headers on row 2, a deduction a row from row 3). Each cell is checked with the page's validators where the form has its
    /// column, the rows with ValidateDuplicateRecords, and each row must name a deduction (and challan) of the filed
    /// statement. With any error nothing is saved: the errors go to ErrorList.html beside the workbook and the
    /// "View Error(s)" link points at it. Otherwise every row is saved as an update of its deduction, with the
    /// challans the rows link, in one transaction.
    /// </summary>
    private void Correction_Import_Excel(string fullFilePath, string fileName, string errorFolder)
    {
        // Stays null when the file cannot be opened or read as an HSSF workbook, or when it has no
        // sheet named Details.
        ISheet details = null;
        try
        {
            using (FileStream file = new FileStream(fullFilePath, FileMode.Open, FileAccess.Read))
            {
                details = new HSSFWorkbook(file).GetSheet("Details");
            }
        }
        catch
        {
            // A file that is no .xls workbook is reported below, as one without a Details sheet.
        }
        // Row index 1 holds the headers, so without it there are no columns to read; this case
        // gets the same message as a missing sheet.
        if (details == null || details.GetRow(1) == null)
        {
            ShowAlertMessage(fileName + " has no Details sheet to import. Nothing was imported.");
            return;
        }
        int branchId = SessionHelper.Current.SelectedBranchID;
        // The sections of the branch, form and quarter are used twice: to turn a Section cell into
        // its id, and after the checks to pick the section of each record.
        List<TaxSections> sections = new DeductionFacade().GetTaxSections(branchId, (int)_formType, (int)_quarter);
        List<ErrorList> errors = new List<ErrorList>();
        Dictionary<string, int> columns;
        List<DeductionImportRow> rows;
        if (_formType == FormType.Form24)
        {
            // setName runs after DeducteeSerialNo is parsed from the same cell, so
            // EmployeeSerialNO gets the parsed number.
            List<DeductionForm24> rows24 = ReadImportRows<DeductionForm24>(details, sections, errors, out columns, (row, name) =>
            {
                row.EmployeeName = name;
                row.EmployeeSerialNO = row.DeducteeSerialNo;
            });
            errors.AddRange(ValidateDuplicateRecords(rows24));
            // List<T> is not covariant, so each form's list is copied into a list of the base row
            // type for the steps that follow. The copy keeps the order that the pairing by index
            // relies on.
            rows = rows24.ToList<DeductionImportRow>();
        }
        else if (_formType == FormType.Form26)
        {
            List<DeductionForm26> rows26 = ReadImportRows<DeductionForm26>(details, sections, errors, out columns, (row, name) => row.DeducteeName = name);
            errors.AddRange(ValidateDuplicateRecords(rows26));
            rows = rows26.ToList<DeductionImportRow>();
        }
        else
        {
            List<DeductionForm27> rows27 = ReadImportRows<DeductionForm27>(details, sections, errors, out columns, (row, name) => row.DeducteeName = name);
            // DeductionForm27 derives from DeductionForm26, so 27Q rows go through the 26Q
            // overload of the duplicate check.
            errors.AddRange(ValidateDuplicateRecords(rows27.ToList<DeductionForm26>()));
            rows = rows27.ToList<DeductionImportRow>();
        }

        // Each row is paired with the stored identifiers of its filed deduction, and its challan must be one of the
        // filed statement's.
        CorrectionFacade facade = new CorrectionFacade();
        // Both lookups take the row values as one comma-separated string; serial numbers 3, 7 and
        // 9, for example, give "3,7,9".
        DataTable deductionIds = facade.GetImportDeductionIds(branchId, (int)_formType, (int)_quarter, string.Join(",", rows.Select(row => row.DeductionSerialNo)));
        DataTable challans = facade.GetImportChallans(branchId, (int)_formType, (int)_quarter, string.Join(",", rows.Select(row => row.ChallanSerialNo)));
        // deductions holds one DataRow per import row. Rows[index] below is paired with
        // rows[index], so the two lists must stay in the same order.
        DataTable deductions = ToDataTable(rows);
        List<DeductionRowPair<DataRow, DataRow>> pairs = new List<DeductionRowPair<DataRow, DataRow>>();
        for (int index = 0; index < rows.Count; index++)
        {
            DeductionImportRow row = rows[index];
            DataRow ids = deductionIds.AsEnumerable().FirstOrDefault(id => id.Field<int>("DEDUCTIONSERIALNO") == row.DeductionSerialNo);
            // A serial number above 0 can only come from a Sl. No. cell that passed its check, so
            // columns has that key here. A serial of 0 gets no second error.
            if (ids == null && row.DeductionSerialNo > 0)
            {
                errors.Add(CreateError(row.RowNo, columns["Sl. No."] + 1, "Sl. No.", "The filed statement has no deduction of Sl. No. " + row.DeductionSerialNo + "."));
            }
            // Rows without a challan number link no challan and skip this check. A challan number
            // comes only from the Challan No. column, so its key exists as well.
            if (row.ChallanSerialNo.HasValue && !challans.AsEnumerable().Any(challan => challan.Field<int>("CHALLANSERIALNO") == row.ChallanSerialNo))
            {
                errors.Add(CreateError(row.RowNo, columns["Challan No."] + 1, "Challan No.", "The filed statement has no challan of Challan No. " + row.ChallanSerialNo + "."));
            }
            // A pair is added for every row, with or without errors, so each pair's position
            // equals its row's position in rows.
            pairs.Add(new DeductionRowPair<DataRow, DataRow> { ded = deductions.Rows[index], dedids = ids });
        }

        // Any cell, duplicate or lookup error stops the import before anything is built or saved.
        if (errors.Count > 0)
        {
            DataSet errorSet = new DataSet();
            // OrderBy is stable, so the errors of one row keep the order in which they were added:
            // cell checks first, then duplicates, then lookups.
            errorSet.Tables.Add(ToDataTable(errors.OrderBy(error => error.RowNo).ToList()));
            // GenerateErrorFile writes into the folder of the path it is given: that of the workbook.
            GenerateErrorFile(errorSet, fullFilePath);
            // UpdateErrorLink is given the error folder, not the workbook path.
            UpdateErrorLink(errorFolder);
            ShowAlertMessage(errors.Count + " error(s) found in " + fileName + ". Nothing was imported.");
            return;
        }

        // One builder serves every record, and each imported row is saved as an "Update"
        // correction.
        CorrectionRecordBuilder builder = new CorrectionRecordBuilder(new CorrectionImportContext { Page = this, Correction_Type = "Update" });
        // The index of Select matches each pair to its row, so each deduction record gets the
        // section of its own row.
        List<object> deductionRecords = pairs.Select((pair, index) => builder.BuildDeductionRecord(pair, sections.First(section => section.SectionId == rows[index].SectionId))).ToList();
        // One challan record is built per distinct challan and section among rows that have a
        // challan. Three rows on challan 5, two under one section and one under another, give two
        // records. Each stored challan row exists, since a missing one was reported as an error
        // above.
        List<object> challanRecords = rows.Where(row => row.ChallanSerialNo.HasValue)
            .GroupBy(row => new { row.ChallanSerialNo, row.SectionId })
            .Select(link => builder.BuildChallanRecord(new DeductionRowPair<ChallanSectionKey<int?, int>, DataRow>
            {
                ded = new ChallanSectionKey<int?, int>(link.Key.ChallanSerialNo, link.Key.SectionId),
                dedids = challans.AsEnumerable().First(challan => challan.Field<int>("CHALLANSERIALNO") == link.Key.ChallanSerialNo)
            }, sections.First(section => section.SectionId == link.Key.SectionId)))
            .ToList();
        // The session's financial year is converted to an int for the save, and the returned count
        // is the number shown to the user.
        int imported = facade.SaveImportedCorrections(deductionRecords, challanRecords, Common.ConvertToInt(SessionHelper.Current.FinYear));
        // The correction details are updated only when rows were saved and the page's hidden field
        // holds "1".
        if (imported > 0 && hdnIsCorrEReturnValid.Value == "1")
        {
            UpdateCorrectionDetails();
        }
        ShowAlertMessage(imported + " row(s) imported from " + fileName + ".");
    }

    /// <summary>
    /// Reads the rows of the Details sheet below its headers (row index 1, under the title; blank rows skipped) and
    /// checks each cell whose column the sheet has; a failed check adds an error and leaves the value unset. setName
    /// stores the name of the "Name (ID)" column, whose bracketed number is the deductee's serial number.
    /// </summary>
    private List<T> ReadImportRows<T>(ISheet details, List<TaxSections> sections, List<ErrorList> errors, out Dictionary<string, int> columns, Action<T, string> setName)
        where T : DeductionImportRow, new()
    {
        // Each header's text maps to its 0-based column index. A repeated header keeps its last
        // column, and an empty header cell is stored under "".
        Dictionary<string, int> headers = new Dictionary<string, int>();
        foreach (ICell cell in details.GetRow(1).Cells)
        {
            headers[ImportCellText(cell)] = cell.ColumnIndex;
        }
        columns = headers;
        // The form's non-deduction reasons as a table: the Remarks for Deduction cell must equal a
        // Name, and the matching Value is the reason stored.
        DataTable reasons = EnumConvertor.ToDataTable(_formType == FormType.Form24 ? typeof(NonDeductionReasonForForm24)
            : _formType == FormType.Form26 ? typeof(NonDeductionReasonForForm26) : typeof(NonDeductionReasonForForm27), typeof(HumanReadableAttribute));
        // The remittance and country tables are loaded only for 27Q.
        DataTable remittances = _formType == FormType.Form27 ? new DeductionFacade().GetRemittances() : null;
        DataTable countries = _formType == FormType.Form27 ? new DeductionFacade().GetCountries() : null;

        List<T> rows = new List<T>();
        // Data starts at row index 2, below the title and the headers. LastRowNum is the 0-based
        // index of the last row, so that row is included.
        for (int rowIndex = 2; rowIndex <= details.LastRowNum; rowIndex++)
        {
            IRow sheetRow = details.GetRow(rowIndex);
            // A row that is missing, or whose every cell reads as "", is skipped without an error.
            if (sheetRow == null || sheetRow.Cells.All(cell => ImportCellText(cell).Length == 0))
            {
                continue;
            }
            // The row is added before its cells are checked, so rows with errors still reach the
            // duplicate check and the lookups. Sheet row index 5, the sixth row, gives RowNo 3.
            T row = new T { RowNo = rowIndex - 2 };
            rows.Add(row);
            // The text of a column of this row, or null when the sheet has no such column.
            Func<string, string> text = column => headers.ContainsKey(column) ? ImportCellText(sheetRow.GetCell(headers[column])) : null;
            // fail is only called after text has returned non-null for the same column, so headers
            // always has the key. The column is reported 1-based.
            Action<string, string> fail = (column, reason) => errors.Add(CreateError(row.RowNo, headers[column] + 1, column, reason));
            string value, description;

            // text gives "" for an empty cell in a present column, so an empty Sl. No. reaches
            // ValidateNumber and fails there. Checks that test IsNullOrEmpty instead treat an
            // empty cell as having no value.
            if ((value = text("Sl. No.")) != null)
            {
                if (ValidateNumber(value))
                    row.DeductionSerialNo = Common.ConvertToInt(value);
                else
                    fail("Sl. No.", "Sl. No. should be a whole number above 0.");
            }
            if ((value = text("Name (ID)")) != null)
            {
                // The checks stop at the first failure: no '^', then the bracketed-number form,
                // then at most 100 characters before the last "(".
                if (!ValidateDelimiter(value))
                    fail("Name (ID)", "Name should not contain '^'.");
                else if (!CheckNameFormat(value))
                    fail("Name (ID)", "Name should end with the deductee's serial number in brackets, e.g. Name(12).");
                else if (!ValidateLength(value.Substring(0, value.LastIndexOf('(')), 100, true, out description))
                    fail("Name (ID)", "Name: " + description);
                else
                {
                    // For "ABC(12)", open is 3 and close is 6, so the number text is "12" and the
                    // name is "ABC". When the last ")" comes before the last "(", the number text
                    // is "".
                    int open = value.LastIndexOf('('), close = value.LastIndexOf(')');
                    row.DeducteeSerialNo = Common.ConvertToInt(close > open ? value.Substring(open + 1, close - open - 1) : string.Empty);
                    setName(row, value.Substring(0, open).Trim());
                }
            }
            if ((value = text("PAN")) != null)
            {
                // The placeholders are compared after upper-casing, so lower-case spellings of
                // them are accepted as well.
                row.PAN = value.ToUpper();
                // The placeholders of a PAN not at hand are kept as they are (ValidateDuplicateRecords knows them).
                if (row.PAN != "PANAPPLIED" && row.PAN != "PANINVALID" && row.PAN != "PANNOTAVBL" && (description = ValidatePAN(value)).Length > 0)
                    fail("PAN", description);
            }
            if ((value = text("Section")) != null)
            {
                // The cell must equal the section name followed by its tax name in brackets, with
                // nothing between them: "S(T)" for section S of tax T.
                TaxSections section = sections.FirstOrDefault(tax => tax.SectionName + "(" + tax.TaxName + ")" == value);
                if (section != null)
                    row.SectionId = section.SectionId;
                else
                    fail("Section", "Section should be one of the Section sheet.");
            }
            // Each amount column the sheet has is checked and parsed; an amount whose column is
            // missing stays 0.
            foreach (KeyValuePair<string, Action<DeductionImportRow, double>> amount in importAmounts)
            {
                if ((value = text(amount.Key)) != null)
                {
                    // double.Parse uses the current culture, the same culture ImportCellText uses
                    // to write numeric cells.
                    if (ValidateDecimalNumber(value))
                        amount.Value(row, double.Parse(value));
                    else
                        fail(amount.Key, amount.Key + " should be an amount from 0 and below 100000000000.");
                }
            }
            foreach (KeyValuePair<string, Action<DeductionImportRow, double>> rate in importRates)
            {
                if ((value = text(rate.Key)) != null)
                {
                    // Rates follow the same pattern, but fnCheckNumberInExcel takes the place of
                    // ValidateDecimalNumber.
                    if (fnCheckNumberInExcel(value))
                        rate.Value(row, double.Parse(value));
                    else
                        fail(rate.Key, rate.Key + " should be a number of 0 or more.");
                }
            }
            // An empty date is allowed and leaves PaymentDate null. A given date must also fall
            // within the quarter whose bounds the message quotes.
            if (!string.IsNullOrEmpty(value = text("Paid/Credited Date")))
            {
                if (!IsDate(value))
                    fail("Paid/Credited Date", "Paid/Credited Date should be a date (dd/mm/yyyy).");
                else if (!ValidateDateQuarter(value))
                    fail("Paid/Credited Date", "Paid/Credited Date should fall in the quarter, " + startDateOfQuarter.ToString("dd/MM/yyyy") + " to " + EndDateOfQuarter.ToString("dd/MM/yyyy") + ".");
                else
                    row.PaymentDate = Convert.ToDateTime(value);
            }
            if (!string.IsNullOrEmpty(value = text("Tax Deducted Date")))
            {
                // ValidateDate is called twice: first for the date form, then with true for the
                // financial year.
                if (!ValidateDate(value))
                    fail("Tax Deducted Date", "Tax Deducted Date should be a date (dd/mm/yyyy).");
                else if (!ValidateDate(value, true))
                    fail("Tax Deducted Date", "Tax Deducted Date should fall in the financial year.");
                else
                    row.DeductedDate = Convert.ToDateTime(value);
            }
            if (!string.IsNullOrEmpty(value = text("Challan No.")))
            {
                if (ValidateNumber(value))
                    row.ChallanSerialNo = Common.ConvertToInt(value);
                else
                    fail("Challan No.", "Challan No. should be a whole number above 0.");
            }
            // This runs before the certificate check, which reads NonDeductionReason; swapping the
            // two would test the reason before it is set.
            if (!string.IsNullOrEmpty(value = text("Remarks for Deduction")))
            {
                DataRow reason = reasons.AsEnumerable().FirstOrDefault(item => item.Field<string>("Name") == value);
                if (reason != null)
                    row.NonDeductionReason = reason.Field<int>("Value");
                else
                    fail("Remarks for Deduction", "Remarks for Deduction should be one of the Remarks_For_Deduction sheet.");
            }
            if ((value = text("Book Entry")) != null)
            {
                row.BOOKENTRY = Common.ConvertToBoolean(value);
            }
            // The length limit of 20 is checked for every value unless the section 197 check has
            // already failed.
            if ((value = text("197 Cert No./ 15G/15H UIN")) != null)
            {
                row.PrintCertNo = value;
                // Reason 1 of every form is the lower or no deduction under section 197, which needs its certificate.
                if (row.NonDeductionReason == 1 && (description = ValidateCertNoUS197(value)).Length > 0)
                    fail("197 Cert No./ 15G/15H UIN", description);
                else if (!ValidateLength(value, 20, false, out description))
                    fail("197 Cert No./ 15G/15H UIN", description);
            }

            // The 27Q columns.
            if ((value = text("TDS Rate As Per")) != null)
            {
                // Only one character is allowed; an empty cell that passes is stored as a space,
                // and "A" is stored as 'A'.
                if (ValidateLength(value, 1, false, out description))
                    row.TDSRATEASPER = value.Length > 0 ? value[0] : ' ';
                else
                    fail("TDS Rate As Per", description);
            }
            if ((value = text("15CA Ack.No.")) != null)
            {
                row.ACKNO = value.ToUpper();
                // Check15CAAckNo returns "" for a valid number; any other text is the error
                // message.
                if ((description = Check15CAAckNo(value)).Length > 0)
                    fail("15CA Ack.No.", description);
            }
            if (!string.IsNullOrEmpty(value = text("Nature of Remittance")))
            {
                // Matched on the exact PARTICULARS text; the stored id comes from the ID column.
                DataRow remittance = remittances.AsEnumerable().FirstOrDefault(item => item.Field<string>("PARTICULARS") == value);
                if (remittance != null)
                    row.REMITTANCEID = remittance.Field<int>("ID");
                else
                    fail("Nature of Remittance", "Nature of Remittance should be one of the Remittance sheet.");
            }
            if (!string.IsNullOrEmpty(value = text("Country Residence")))
            {
                DataRow country = countries.AsEnumerable().FirstOrDefault(item => item.Field<string>("COUNTRYNAME") == value);
                // COUNTRYID takes the COUNTRYCODE column, not a row index.
                if (country != null)
                    row.COUNTRYID = country.Field<int>("COUNTRYCODE");
                else
                    fail("Country Residence", "Country Residence should be one of the Country sheet.");
            }
            if ((value = text("Grossing up Indicator")) != null)
            {
                row.GROSSINGUP = Common.ConvertToBoolean(value);
            }
            if ((value = text("Email ID")) != null)
            {
                row.EMAILDED = value;
                // An empty email skips the format check but still goes through the length check of
                // 100.
                if (value.Length > 0 && !ValidateEmail(value))
                    fail("Email ID", "Email ID is not a valid e-mail address.");
                else if (!ValidateLength(value, 100, false, out description))
                    fail("Email ID", description);
            }
            if ((value = text("Contact Number")) != null)
            {
                row.CONTACTNODED = value;
                // Each contact value is stored before it is checked; a failure only adds an error.
                if (!ValidatePhoneNumber(value))
                    fail("Contact Number", "Contact Number should have digits only.");
                else if (!ValidateLength(value, 20, false, out description))
                    fail("Contact Number", description);
            }
            if ((value = text("Address of Ded")) != null)
            {
                row.ADDRESSDED = value;
                if (!ValidateDelimiter(value))
                    fail("Address of Ded", "Address should not contain '^'.");
                else if (!ValidateLength(value, 200, false, out description))
                    fail("Address of Ded", description);
            }
            if ((value = text("Identification number")) != null)
            {
                row.IDENTNUMDED = value;
                // The identification number is limited only in length, to 50 characters.
                if (!ValidateLength(value, 50, false, out description))
                    fail("Identification number", description);
            }
        }
        // Rows with errors are returned too; the caller decides from the error list whether to
        // save.
        return rows;
    }

    /// <summary>The text of a cell: a number as the current culture writes it, a text trimmed; "" for none.</summary>
    private static string ImportCellText(ICell cell)
    {
        // A missing cell reads as "", the same as an empty one.
        if (cell == null)
        {
            return string.Empty;
        }
        if (cell.CellType == CellType.Numeric)
        {
            // 12.5 becomes "12.5" where the culture's decimal separator is a dot, and 7 becomes
            // "7".
            return cell.NumericCellValue.ToString();
        }
        // Only string cells are trimmed; blank, boolean, formula and error cells all read as "".
        return cell.CellType == CellType.String ? cell.StringCellValue.Trim() : string.Empty;
    }

    private sealed partial class CorrectionRecordBuilder
    {
        private static readonly string nullableField = null;

        private CorrectionImportContext Context;

        /// <summary>
        /// The import makes one builder for every deduction and challan record it builds.
        /// </summary>
        public CorrectionRecordBuilder(CorrectionImportContext context)
        {
            Context = context;
        }
    }

    /// <summary>What the record builder reads of the import: the page and the correction type of the workbook.</summary>
    private sealed class CorrectionImportContext
    {
        public Correction_Deduction Page;
        public string Correction_Type;
    }

    /// <summary>A deduction serial number, equal to another with the same number.</summary>
    private sealed class DeductionSerialKey<T> : IEquatable<DeductionSerialKey<T>>
    {
        public DeductionSerialKey(T deductionSlNo)
        {
            DeductionSlNo = deductionSlNo;
        }

        public T DeductionSlNo { get; private set; }

        /// <summary>
        /// Both equality and the hash go through EqualityComparer&lt;T&gt;.Default, so keys with
        /// equal numbers are equal and hash alike; a null other is never equal.
        /// </summary>
        public bool Equals(DeductionSerialKey<T> other)
        {
            return other != null && EqualityComparer<T>.Default.Equals(DeductionSlNo, other.DeductionSlNo);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DeductionSerialKey<T>);
        }

        public override int GetHashCode()
        {
            // A null number hashes to 0.
            return EqualityComparer<T>.Default.GetHashCode(DeductionSlNo);
        }
    }

    /// <summary>A workbook row (ded) with the stored identifiers of its deduction or challan (dedids).</summary>
    private sealed class DeductionRowPair<TDed, TDedIds>
    {
        /// <summary>
        /// For a deduction, ded is the row's DataRow and dedids its stored deduction row, or null.
        /// For a challan, ded is a ChallanSectionKey and dedids the stored challan row.
        /// </summary>
        public TDed ded;
        public TDedIds dedids;
    }

    /// <summary>The challan and section that a group of imported rows links to.</summary>
    private sealed class ChallanSectionKey<T1, T2>
    {
        /// <summary>
        /// The import builds these with an int? challan number, but only for groups of rows that
        /// have one.
        /// </summary>
        public ChallanSectionKey(T1 challanSerialNo, T2 sectionId)
        {
            ChallanSerialNo = challanSerialNo;
            SectionId = sectionId;
        }

        public T1 ChallanSerialNo { get; private set; }

        public T2 SectionId { get; private set; }
    }
}
