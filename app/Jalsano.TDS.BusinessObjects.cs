// The business objects the page and the facades exchange (namespaces Jalsano.TDS.BusinessObjects and
// Jalsano.TDS.BusinessObjects.EReturn).
using System;
using System.Collections.Generic;
using Jalsano.Framework;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// Two facts about a deductee: whether it is a transporter, and its PAN reference.
    /// </summary>
    public class NonEmployee
    {
        public bool IsTransporter { get; set; }
        public string PANReference { get; set; }
    }

    /// <summary>
    /// The keys of one correction statement (branch, form, quarter and revision number) with two
    /// flags of its state.
    /// </summary>
    public class CorrectionDetails
    {
        public int BranchID { get; set; }
        public short FormID { get; set; }
        public short Quarter { get; set; }
        public int ReviseNumber { get; set; }
        public bool IsValidCorrEReturn { get; set; }
        public bool IsFinalUpdate { get; set; }
    }

    /// <summary>
    /// The import builds these through CreateError, passing the data row number, the 0-based column
    /// index plus one, the header text and the message. The list is sorted by RowNo before it is
    /// written out.
    /// </summary>
    public class ErrorList
    {
        public int RowNo { get; set; }
        public string BranchCode { get; set; }
        public string Description { get; set; }
        public string ColumnNo { get; set; }
        /// <summary>
        /// HasCriticalError and ColName are plain values set by whoever builds the error; nothing
        /// here derives them.
        /// </summary>
        public bool HasCriticalError { get; set; }
        public string ColName { get; set; }
        public int ColumnID { get; set; }
        // GenerateErrorFile removes these two columns from the error table (with ColumnID).
        public int ID_PK { get; set; }
        public int ErrorID { get; set; }
    }

    /// <summary>Rows of ShowExcludedDeductionDetails / ShowUnlinkedDeductionDetails.</summary>
    public class Deduction
    {
        /// <summary>
        /// Stored values of a filed deduction. Unlike the import row, its dates are not nullable,
        /// and its section and challan are plain ints.
        /// </summary>
        public int DeductionSerialNo { get; set; }
        public string DeducteeName { get; set; }
        public string DeducteePAN { get; set; }
        public string SectionName { get; set; }
        public double PaymentMade { get; set; }
        public DateTime PaymentDate { get; set; }
        public double IncomeTaxRate { get; set; }
        public double IncomeTax { get; set; }
        public double SurchargeRate { get; set; }
        public double Surcharge { get; set; }
        public double EducationCessRate { get; set; }
        public double EducationCess { get; set; }
        public double TaxDeductedRate { get; set; }
        public double TaxDeducted { get; set; }
        public DateTime DeductedDate { get; set; }
        public int ChallanSerialNo { get; set; }
        public int NonDeductionReason { get; set; }
        public int SectionID { get; set; }
        public bool BookEntry { get; set; }
        public bool GrossingUp { get; set; }
    }

    /// <summary>
    /// The import matches a Section cell against SectionName and TaxName joined as
    /// "SectionName(TaxName)", and picks each record's section by SectionId.
    /// </summary>
    public class TaxSections
    {
        public int SectionId { get; set; }
        public string SectionName { get; set; }
        public string TaxName { get; set; }
        public string ShortDesc { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Name, serial number and PAN of an employee; DEDUCTEESERIALNO keeps its upper-case name.
    /// </summary>
    public class Employee
    {
        public string DeducteeName { get; set; }
        public int DEDUCTEESERIALNO { get; set; }
        public string PAN { get; set; }
    }

    /// <summary>
    /// Two settings: whether 92A/92B is allowed, and a round-off value.
    /// </summary>
    public class DefaultSettings
    {
        public bool Allow92A92B { get; set; }
        public int RoundOff { get; set; }
    }

    /// <summary>
    /// A row of the Details sheet of an imported correction workbook: RowNo the 0-based index of the data row (sheet
    /// row RowNo + 3), the other properties under the names and types that CorrectionRecordBuilder.BuildDeductionRecord
    /// reads from the row's DataRow (ToDataTable makes each property a column), whatever the form. The workbook has no
    /// MATCHEDID: it stays null.
    /// </summary>
    public class DeductionImportRow
    {
        /// <summary>
        /// RowNo goes into CreateError with every error of the row. Blank sheet rows are skipped
        /// without renumbering, so RowNo values can have gaps.
        /// </summary>
        public int RowNo { get; set; }
        public string PAN { get; set; }
        /// <summary>
        /// Serial numbers and SectionId stay 0 when their column is missing or their cell fails its
        /// check. The import treats a DeductionSerialNo of 0 as having no deduction to look up.
        /// </summary>
        public int DeductionSerialNo { get; set; }
        /// <summary>
        /// The number in brackets at the end of the Name (ID) cell, for example 12 for "ABC(12)".
        /// </summary>
        public int DeducteeSerialNo { get; set; }
        public int SectionId { get; set; }
        /// <summary>
        /// Null when the Challan No. cell is empty. Such a row links no challan and is left out of
        /// both the challan check and the challan records.
        /// </summary>
        public int? ChallanSerialNo { get; set; }
        public double PaymentMade { get; set; }
        /// <summary>
        /// The two dates stay null when their cells are empty or fail a check.
        /// </summary>
        public DateTime? PaymentDate { get; set; }
        public double IncomeTaxRate { get; set; }
        public double IncomeTax { get; set; }
        public double SurchargeRate { get; set; }
        public double Surcharge { get; set; }
        public double EducationCessRate { get; set; }
        public double EducationCess { get; set; }
        public double TaxDeductedRate { get; set; }
        public double TaxDeducted { get; set; }
        public DateTime? DeductedDate { get; set; }
        /// <summary>
        /// Set from their cells through Common.ConvertToBoolean whenever the sheet has the column,
        /// with no check of the text.
        /// </summary>
        public bool BOOKENTRY { get; set; }
        public int NonDeductionReason { get; set; }
        public bool GROSSINGUP { get; set; }
        public int? MATCHEDID { get; set; }
        /// <summary>
        /// The defaults of "" and a space give 24Q and 26Q rows, whose sheets lack the 27Q columns,
        /// a value for each of those fields instead of null.
        /// </summary>
        public string PrintCertNo { get; set; } = string.Empty;
        public char TDSRATEASPER { get; set; } = ' ';
        public string ACKNO { get; set; } = string.Empty;
        /// <summary>
        /// Stay null unless a 27Q sheet names a remittance or country that is found in its lookup
        /// table.
        /// </summary>
        public int? REMITTANCEID { get; set; }
        public int? COUNTRYID { get; set; }
        public string EMAILDED { get; set; } = string.Empty;
        public string CONTACTNODED { get; set; } = string.Empty;
        public string ADDRESSDED { get; set; } = string.Empty;
        public string IDENTNUMDED { get; set; } = string.Empty;
    }

    /// <summary>An imported 24Q row; also the row type of ValidateDuplicateRecords(List&lt;DeductionForm24&gt;).</summary>
    public class DeductionForm24 : DeductionImportRow
    {
        /// <summary>
        /// For 24Q, the import puts the parsed name here and copies DeducteeSerialNo into
        /// EmployeeSerialNO.
        /// </summary>
        public string EmployeeName { get; set; }
        public int EmployeeSerialNO { get; set; }
    }

    /// <summary>An imported 26Q row; also the row type of ValidateDuplicateRecords(List&lt;DeductionForm26&gt;).</summary>
    public class DeductionForm26 : DeductionImportRow
    {
        /// <summary>
        /// Set from the name part of Name (ID) for both 26Q and 27Q rows.
        /// </summary>
        public string DeducteeName { get; set; }
        public string TransporterString { get; set; }
    }

    /// <summary>
    /// An imported 27Q row: a 26Q row (its deductees are checked alike) whose sheet also has the 27Q columns (rate as
    /// per, 15CA acknowledgement, remittance, country, grossing up, the deductee's contact), read only for this form.
    /// </summary>
    public class DeductionForm27 : DeductionForm26
    {
    }

    /// <summary>
    /// Wrapper of the 24Q export list; the 26Q and 27Q wrappers below have the same shape.
    /// </summary>
    public class ImportExportForm24
    {
        public List<ExportDeductionForm24> DeductionsForm24 { get; set; }
    }

    public class ImportExportForm26
    {
        public List<ExportDeductionForm26> DeductionsForm26 { get; set; }
    }

    public class ImportExportForm27
    {
        public List<ExportDeductionForm27> DeductionsForm27 { get; set; }
    }
}

namespace Jalsano.TDS.BusinessObjects.EReturn
{
    /// <summary>
    /// A deduction as an e-return holds it: its deductee, section, amounts and rates, dates, the
    /// 27Q remittance and contact fields, its challan and its correction status.
    /// </summary>
    public class eReturnDeductee
    {
        public int DeductionSerialNo { get; set; }
        public int DeducteeSerialNo { get; set; }
        public int DeducteeID { get; set; }
        public int DeductionID { get; set; }
        public string DeducteePAN { get; set; }
        public string DeducteeName { get; set; }
        public int BranchId { get; set; }
        public FormType FormType { get; set; }
        public Quarter Quarter { get; set; }
        public int EReturnID { get; set; }
        public string Mode { get; set; }
        public int SectionID { get; set; }
        public string SectionName { get; set; }
        public double AmtCashDrawn { get; set; }
        public double PaymentMade { get; set; }
        public DateTime PaymentDate { get; set; }
        public double IncomeTaxRate { get; set; }
        public double IncomeTax { get; set; }
        public double SurchargeRate { get; set; }
        public double Surcharge { get; set; }
        public double EducationCessRate { get; set; }
        public double EducationCess { get; set; }
        public double TaxDeductedRate { get; set; }
        public double TaxDeducted { get; set; }
        public DateTime DeductedDate { get; set; }
        public DateTime TaxDeductedDate { get; set; }
        public bool IsTaxInfoEditable { get; set; }
        public int NonDeductionReason { get; set; }
        public bool BookEntry { get; set; }
        public int SeniorCitizen { get; set; }
        public int Gender { get; set; }
        public string CertNo { get; set; }
        /// <summary>
        /// A char, like DeductionImportRow.TDSRATEASPER, which the import fills with the first
        /// character of its cell.
        /// </summary>
        public char TDSRateasPer { get; set; }
        public int CountryID { get; set; }
        public int RemittanceID { get; set; }
        public string AckNo { get; set; }
        public string emailDed { get; set; }
        public string contactNoDed { get; set; }
        public string addressDed { get; set; }
        public string identNumDed { get; set; }
        public string Remarks1 { get; set; }
        public string Remarks3 { get; set; }
        public bool GrossingUp { get; set; }
        public string GrossingUpIndicator { get; set; }
        public string UTN { get; set; }
        public bool IsPANValidatedByITD { get; set; }
        public int ChallanSerialNo { get; set; }
        public int EreturnChallanNo { get; set; }
        public double ChallanTotal { get; set; }
        public int ChallanSectionID { get; set; }
        public CorrectionStatus CorrectionStatus { get; set; }
        public int FinancialYear { get; set; }
        public int RecordCount { get; set; }
    }

    /// <summary>
    /// The correction status of a batch, with its category code, status and deductor type.
    /// </summary>
    public class eReturnBatchHeader
    {
        public CorrectionStatus CorrectionStatus { get; set; }
        public string CategoryCode { get; set; }
        public int StatusID { get; set; }
        public int DeductorTypeID { get; set; }
    }

    public class eReturnChallan
    {
        public int ChallanSerialNo { get; set; }
    }
}
