// The export row types: each class has exactly the property names that RemoveDeductionColumns
// (Correction_Deduction.ExcelHelpers.aspx.cs) removes or renames for its form. No property is a
// Nullable<T>: the serial number is an int and the amounts and rates doubles (numbers in the sheet), every other
// property a string, so that an empty value exports as "". The removed properties exist only because the page
// removes them by name; CorrectionFacade.ExportRows fills the properties its query names.
namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>A deduction of the 24Q export (an item of ImportExportForm24.DeductionsForm24).</summary>
    public class ExportDeductionForm24
    {
        // removed for every form
        public string BranchID { get; set; }
        /// <summary>
        /// The same seven strings, BranchID through ChallanSerialNoExport, head all three export
        /// classes. Renaming one here means renaming it in the other two classes and in the removal
        /// list as well.
        /// </summary>
        public string FormID { get; set; }
        public string Quarter { get; set; }
        public string RowNo { get; set; }
        public string Title { get; set; }
        public string StateID { get; set; }
        public string ChallanSerialNoExport { get; set; }
        // removed for formID 1
        public string CustID { get; set; }
        /// <summary>
        /// The 24Q group is the shortest of the three. It has no address, country, remittance or
        /// grossing-up fields, and its only Export strings are the income tax amount and the cess
        /// pair.
        /// </summary>
        public string DeductionID { get; set; }
        public string StateName { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string NonDeductionReason { get; set; }
        public string PANREFERENCE { get; set; }
        public string DeducteeID { get; set; }
        public string SectionID { get; set; }
        public string EntryType { get; set; }
        /// <summary>
        /// These Export strings are removed while the double of the same figure (IncomeTaxAmount,
        /// CessRate, CessAmount) stays among the kept columns, so the sheet shows each such figure
        /// once, as a number.
        /// </summary>
        public string IncomeTaxAmountExport { get; set; }
        public string CessRateExport { get; set; }
        public string CessAmountExport { get; set; }
        public string Mode { get; set; }
        // moved and renamed for formID 1
        public string CorrectionType { get; set; }
        /// <summary>
        /// DeductionSerialNo is an int, so a row that the filling query leaves without a serial
        /// number exports 0, not a blank cell.
        /// </summary>
        public int DeductionSerialNo { get; set; }
        public string DeducteeName { get; set; }
        public string PAN { get; set; }
        public string SectionName { get; set; }
        /// <summary>
        /// The amounts and rates from here on are doubles, so one left unfilled exports as 0 and
        /// never as an empty cell, unlike the string columns.
        /// </summary>
        public double AmountOfPayment { get; set; }
        /// <summary>
        /// Both dates are strings, so their text is exported exactly as the filling query gives it;
        /// no date formatting is applied by this class.
        /// </summary>
        public string AmountPaidCreditedDate { get; set; }
        public double TaxDeductedRate { get; set; }
        public double TaxDeducted { get; set; }
        public string TaxDeductedDate { get; set; }
        public double IncomeTaxRate { get; set; }
        public double IncomeTaxAmount { get; set; }
        public double SurchargeRate { get; set; }
        public double SurchargeAmount { get; set; }
        public double CessRate { get; set; }
        public double CessAmount { get; set; }
        /// <summary>
        /// 24Q keeps the reason text as NonDeductionReasonExport and removes NonDeductionReason,
        /// whereas 26Q and 27Q keep a NonDeductionReasonString property instead.
        /// </summary>
        public string NonDeductionReasonExport { get; set; }
        public string BookEntryString { get; set; }
        public string CertNo { get; set; }
        public string ChallanSerialNo { get; set; }
    }

    /// <summary>A deduction of the 26Q export (an item of ImportExportForm26.DeductionsForm26).</summary>
    public class ExportDeductionForm26
    {
        // removed for every form
        public string BranchID { get; set; }
        public string FormID { get; set; }
        public string Quarter { get; set; }
        public string RowNo { get; set; }
        public string Title { get; set; }
        public string StateID { get; set; }
        public string ChallanSerialNoExport { get; set; }
        // removed for formID 2
        public string DeductionID { get; set; }
        public string FinancialYear { get; set; }
        public string CorrectionStatus { get; set; }
        public string EReturnID { get; set; }
        public string IsPANValidatedByITD { get; set; }
        public string UTN { get; set; }
        public string IsTaxInfoEditable { get; set; }
        public string FormType { get; set; }
        public string CustID { get; set; }
        public string DeducteeSerialNo { get; set; }
        public string TDSRateasPer { get; set; }
        public string DeducteeCodeString { get; set; }
        public string FlatDoorBlockNo { get; set; }
        public string NameOfBuilding { get; set; }
        public string StreetRoadName { get; set; }
        public string Area { get; set; }
        public string City { get; set; }
        public string StateName { get; set; }
        public string Pincode { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string AckNo { get; set; }
        public string NonDeductionReason { get; set; }
        public string RemittanceID { get; set; }
        public string CountryID { get; set; }
        public string CountryName { get; set; }
        public string Particulars { get; set; }
        public string ChallanEReturnID { get; set; }
        public string PANREFERENCE { get; set; }
        public string DeducteeID { get; set; }
        public string TitleExportImport { get; set; }
        public string DeducteeCode { get; set; }
        public string SectionID { get; set; }
        public string EntryType { get; set; }
        /// <summary>
        /// All six Export strings of the rates and amounts are removed for 26Q, against three for
        /// 24Q; the matching doubles among the kept columns stay.
        /// </summary>
        public string IncomeTaxRateExport { get; set; }
        public string IncomeTaxAmountExport { get; set; }
        public string SurchargeRateExport { get; set; }
        public string SurchargeAmountExport { get; set; }
        public string CessRateExport { get; set; }
        public string CessAmountExport { get; set; }
        public string IsBookEntry { get; set; }
        public string TransporterString { get; set; }
        public string Mode { get; set; }
        public string IsGrossingUp { get; set; }
        public string IsTransporter { get; set; }
        /// <summary>
        /// EMAILDED, CONTACTNODED, ADDRESSDED and IDENTNUMDED are removed for 26Q but kept for 27Q,
        /// the form whose import reads the deductee's contact columns.
        /// </summary>
        public string UPDATEINDICATOR { get; set; }
        public string EMAILDED { get; set; }
        public string CONTACTNODED { get; set; }
        public string ADDRESSDED { get; set; }
        public string IDENTNUMDED { get; set; }
        // moved and renamed for formID 2
        public string CorrectionType { get; set; }
        /// <summary>
        /// As for 24Q, the serial number is an int and the figures are doubles, so any the query
        /// leaves unfilled export as 0.
        /// </summary>
        public int DeductionSerialNo { get; set; }
        public string DeducteeName { get; set; }
        public string PAN { get; set; }
        public string SectionName { get; set; }
        public double AmountOfPayment { get; set; }
        public string AmountPaidCreditedDate { get; set; }
        public double TaxDeductedRate { get; set; }
        public double TaxDeducted { get; set; }
        public string TaxDeductedDate { get; set; }
        public double IncomeTaxRate { get; set; }
        public double IncomeTaxAmount { get; set; }
        public double SurchargeRate { get; set; }
        public double SurchargeAmount { get; set; }
        public double CessRate { get; set; }
        public double CessAmount { get; set; }
        public string ChallanSerialNo { get; set; }
        public string NonDeductionReasonString { get; set; }
        public string BookEntryString { get; set; }
        public string CertNo { get; set; }
    }

    /// <summary>A deduction of the 27Q export (an item of ImportExportForm27.DeductionsForm27).</summary>
    public class ExportDeductionForm27
    {
        // removed for every form
        public string BranchID { get; set; }
        public string FormID { get; set; }
        public string Quarter { get; set; }
        public string RowNo { get; set; }
        public string Title { get; set; }
        public string StateID { get; set; }
        public string ChallanSerialNoExport { get; set; }
        // removed for formID 3
        public string CustID { get; set; }
        public string DeducteeSerialNo { get; set; }
        public string DeducteeCodeString { get; set; }
        public string FlatDoorBlockNo { get; set; }
        public string NameOfBuilding { get; set; }
        public string StreetRoadName { get; set; }
        public string Area { get; set; }
        public string City { get; set; }
        public string StateName { get; set; }
        public string Pincode { get; set; }
        public string Phone { get; set; }
        public string NonDeductionReason { get; set; }
        public string RemittanceID { get; set; }
        public string CountryID { get; set; }
        public string PANREFERENCE { get; set; }
        /// <summary>
        /// DeducteeCode and the six Export strings are removed as for 26Q. 27Q has no DeductionID,
        /// FinancialYear or TransporterString property at all.
        /// </summary>
        public string DeducteeCode { get; set; }
        public string SectionID { get; set; }
        public string EntryType { get; set; }
        public string IncomeTaxRateExport { get; set; }
        public string IncomeTaxAmountExport { get; set; }
        public string SurchargeRateExport { get; set; }
        public string SurchargeAmountExport { get; set; }
        public string CessRateExport { get; set; }
        public string CessAmountExport { get; set; }
        public string IsBookEntry { get; set; }
        public string Mode { get; set; }
        public string IsTransporter { get; set; }
        // moved and renamed for formID 3
        public string CorrectionType { get; set; }
        public int DeductionSerialNo { get; set; }
        public string DeducteeName { get; set; }
        public string PAN { get; set; }
        public string SectionName { get; set; }
        public double AmountOfPayment { get; set; }
        public string AmountPaidCreditedDate { get; set; }
        public double TaxDeductedRate { get; set; }
        public double TaxDeducted { get; set; }
        public string TaxDeductedDate { get; set; }
        public double IncomeTaxRate { get; set; }
        public double IncomeTaxAmount { get; set; }
        public double SurchargeRate { get; set; }
        public double SurchargeAmount { get; set; }
        public double CessRate { get; set; }
        public double CessAmount { get; set; }
        public string NonDeductionReasonString { get; set; }
        public string BookEntryString { get; set; }
        public string CertNo { get; set; }
        public string ChallanSerialNo { get; set; }
        /// <summary>
        /// The kept 27Q-only columns begin here. Property names are matched exactly, so ACKNO and
        /// COUNTRYNAME here are different names from the AckNo and CountryName that 26Q removes.
        /// </summary>
        public string ADDRESS5 { get; set; }
        public string ACKNO { get; set; }
        public string Particulars { get; set; }
        public string COUNTRYNAME { get; set; }
        public string ISGROSSINGUP { get; set; }
        /// <summary>
        /// The four deductee contact fields stay for 27Q. The import fills the DeductionImportRow
        /// properties of the same names from the Email ID, Contact Number, Address of Ded and
        /// Identification number columns.
        /// </summary>
        public string EMAILDED { get; set; }
        public string CONTACTNODED { get; set; }
        public string ADDRESSDED { get; set; }
        public string IDENTNUMDED { get; set; }
    }
}
