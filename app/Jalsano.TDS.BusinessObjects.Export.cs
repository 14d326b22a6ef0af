// The export row types: each class has exactly the property names that RemoveDeductionColumns /
// RemoveChallanColumns (Correction_Deduction.2.aspx.cs) remove or rename for its form. No property is a
// Nullable<T>: the serial number is an int and the amounts and rates doubles (numbers in the sheet), every other
// property a string, so that an empty value exports as "". The removed properties exist only because the page
// removes them by name; CorrectionFacade.ExportRows fills the properties its query names.
namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>Element type of ImportExportForm24.DeductionsForm24 (name not fixed by the code).</summary>
    public class ExportDeductionForm24
    {
        // removed for every form
        public string BranchID { get; set; }   // Correction_Deduction.2.aspx.cs:257
        public string FormID { get; set; }   // Correction_Deduction.2.aspx.cs:258
        public string Quarter { get; set; }   // Correction_Deduction.2.aspx.cs:259
        public string RowNo { get; set; }   // Correction_Deduction.2.aspx.cs:260
        public string Title { get; set; }   // Correction_Deduction.2.aspx.cs:261
        public string StateID { get; set; }   // Correction_Deduction.2.aspx.cs:262
        public string ChallanSerialNoExport { get; set; }   // Correction_Deduction.2.aspx.cs:263
        // removed for formID 1
        public string CustID { get; set; }   // Correction_Deduction.2.aspx.cs:268
        public string DeductionID { get; set; }   // Correction_Deduction.2.aspx.cs:269
        public string StateName { get; set; }   // Correction_Deduction.2.aspx.cs:270
        public string Phone { get; set; }   // Correction_Deduction.2.aspx.cs:271
        public string Email { get; set; }   // Correction_Deduction.2.aspx.cs:272
        public string NonDeductionReason { get; set; }   // Correction_Deduction.2.aspx.cs:273
        public string PANREFERENCE { get; set; }   // Correction_Deduction.2.aspx.cs:274
        public string DeducteeID { get; set; }   // Correction_Deduction.2.aspx.cs:275
        public string SectionID { get; set; }   // Correction_Deduction.2.aspx.cs:276
        public string EntryType { get; set; }   // Correction_Deduction.2.aspx.cs:277
        public string IncomeTaxAmountExport { get; set; }   // Correction_Deduction.2.aspx.cs:278
        public string CessRateExport { get; set; }   // Correction_Deduction.2.aspx.cs:279
        public string CessAmountExport { get; set; }   // Correction_Deduction.2.aspx.cs:280
        public string Mode { get; set; }   // Correction_Deduction.2.aspx.cs:281
        // moved and renamed for formID 1
        public string CorrectionType { get; set; }   // Correction_Deduction.2.aspx.cs:287 -> ordinal 0 "Correction Type"
        public int DeductionSerialNo { get; set; }   // Correction_Deduction.2.aspx.cs:290 -> ordinal 1 "Sl. No."
        public string DeducteeName { get; set; }   // Correction_Deduction.2.aspx.cs:293 -> ordinal 2 "Name (ID)"
        public string PAN { get; set; }   // Correction_Deduction.2.aspx.cs:296 -> ordinal 3 "PAN"
        public string SectionName { get; set; }   // Correction_Deduction.2.aspx.cs:299 -> ordinal 4 "Section"
        public double AmountOfPayment { get; set; }   // Correction_Deduction.2.aspx.cs:302 -> ordinal 5 "Amount of Payment"
        public string AmountPaidCreditedDate { get; set; }   // Correction_Deduction.2.aspx.cs:305 -> ordinal 6 "Paid/Credited Date"
        public double TaxDeductedRate { get; set; }   // Correction_Deduction.2.aspx.cs:308 -> ordinal 7 "Tax Rate"
        public double TaxDeducted { get; set; }   // Correction_Deduction.2.aspx.cs:311 -> ordinal 8 "Tax Deducted"
        public string TaxDeductedDate { get; set; }   // Correction_Deduction.2.aspx.cs:314 -> ordinal 9 "Tax Deducted Date"
        public double IncomeTaxRate { get; set; }   // Correction_Deduction.2.aspx.cs:317 -> ordinal 10 "Income Tax Rate"
        public double IncomeTaxAmount { get; set; }   // Correction_Deduction.2.aspx.cs:320 -> ordinal 11 "Income Tax"
        public double SurchargeRate { get; set; }   // Correction_Deduction.2.aspx.cs:323 -> ordinal 12 "Surcharge Rate"
        public double SurchargeAmount { get; set; }   // Correction_Deduction.2.aspx.cs:326 -> ordinal 13 "Surcharge Amount"
        public double CessRate { get; set; }   // Correction_Deduction.2.aspx.cs:329 -> ordinal 14 "Cess Rate"
        public double CessAmount { get; set; }   // Correction_Deduction.2.aspx.cs:332 -> ordinal 15 "Cess"
        public string NonDeductionReasonExport { get; set; }   // Correction_Deduction.2.aspx.cs:337 -> ordinal 16 "Remarks for Deduction"
        public string BookEntryString { get; set; }   // Correction_Deduction.2.aspx.cs:340 -> ordinal 17 "Book Entry"
        public string CertNo { get; set; }   // Correction_Deduction.2.aspx.cs:343 -> ordinal 18 "197 Cert No./ 15G/15H UIN"
        public string ChallanSerialNo { get; set; }   // Correction_Deduction.2.aspx.cs:348 -> ordinal 19 "Challan No."
    }

    /// <summary>Element type of ImportExportForm26.DeductionsForm26 (name not fixed by the code).</summary>
    public class ExportDeductionForm26
    {
        // removed for every form
        public string BranchID { get; set; }   // Correction_Deduction.2.aspx.cs:257
        public string FormID { get; set; }   // Correction_Deduction.2.aspx.cs:258
        public string Quarter { get; set; }   // Correction_Deduction.2.aspx.cs:259
        public string RowNo { get; set; }   // Correction_Deduction.2.aspx.cs:260
        public string Title { get; set; }   // Correction_Deduction.2.aspx.cs:261
        public string StateID { get; set; }   // Correction_Deduction.2.aspx.cs:262
        public string ChallanSerialNoExport { get; set; }   // Correction_Deduction.2.aspx.cs:263
        // removed for formID 2
        public string DeductionID { get; set; }   // Correction_Deduction.2.aspx.cs:355
        public string FinancialYear { get; set; }   // Correction_Deduction.2.aspx.cs:356
        public string CorrectionStatus { get; set; }   // Correction_Deduction.2.aspx.cs:357
        public string EReturnID { get; set; }   // Correction_Deduction.2.aspx.cs:358
        public string IsPANValidatedByITD { get; set; }   // Correction_Deduction.2.aspx.cs:359
        public string UTN { get; set; }   // Correction_Deduction.2.aspx.cs:360
        public string IsTaxInfoEditable { get; set; }   // Correction_Deduction.2.aspx.cs:361
        public string FormType { get; set; }   // Correction_Deduction.2.aspx.cs:362
        public string CustID { get; set; }   // Correction_Deduction.2.aspx.cs:363
        public string DeducteeSerialNo { get; set; }   // Correction_Deduction.2.aspx.cs:364
        public string TDSRateasPer { get; set; }   // Correction_Deduction.2.aspx.cs:365
        public string DeducteeCodeString { get; set; }   // Correction_Deduction.2.aspx.cs:366
        public string FlatDoorBlockNo { get; set; }   // Correction_Deduction.2.aspx.cs:367
        public string NameOfBuilding { get; set; }   // Correction_Deduction.2.aspx.cs:368
        public string StreetRoadName { get; set; }   // Correction_Deduction.2.aspx.cs:369
        public string Area { get; set; }   // Correction_Deduction.2.aspx.cs:370
        public string City { get; set; }   // Correction_Deduction.2.aspx.cs:371
        public string StateName { get; set; }   // Correction_Deduction.2.aspx.cs:372
        public string Pincode { get; set; }   // Correction_Deduction.2.aspx.cs:373
        public string Phone { get; set; }   // Correction_Deduction.2.aspx.cs:374
        public string Email { get; set; }   // Correction_Deduction.2.aspx.cs:375
        public string AckNo { get; set; }   // Correction_Deduction.2.aspx.cs:376
        public string NonDeductionReason { get; set; }   // Correction_Deduction.2.aspx.cs:377
        public string RemittanceID { get; set; }   // Correction_Deduction.2.aspx.cs:378
        public string CountryID { get; set; }   // Correction_Deduction.2.aspx.cs:379
        public string CountryName { get; set; }   // Correction_Deduction.2.aspx.cs:380
        public string Particulars { get; set; }   // Correction_Deduction.2.aspx.cs:381
        public string ChallanEReturnID { get; set; }   // Correction_Deduction.2.aspx.cs:382
        public string PANREFERENCE { get; set; }   // Correction_Deduction.2.aspx.cs:383
        public string DeducteeID { get; set; }   // Correction_Deduction.2.aspx.cs:384
        public string TitleExportImport { get; set; }   // Correction_Deduction.2.aspx.cs:385
        public string DeducteeCode { get; set; }   // Correction_Deduction.2.aspx.cs:386
        public string SectionID { get; set; }   // Correction_Deduction.2.aspx.cs:387
        public string EntryType { get; set; }   // Correction_Deduction.2.aspx.cs:388
        public string IncomeTaxRateExport { get; set; }   // Correction_Deduction.2.aspx.cs:389
        public string IncomeTaxAmountExport { get; set; }   // Correction_Deduction.2.aspx.cs:390
        public string SurchargeRateExport { get; set; }   // Correction_Deduction.2.aspx.cs:391
        public string SurchargeAmountExport { get; set; }   // Correction_Deduction.2.aspx.cs:392
        public string CessRateExport { get; set; }   // Correction_Deduction.2.aspx.cs:393
        public string CessAmountExport { get; set; }   // Correction_Deduction.2.aspx.cs:394
        public string IsBookEntry { get; set; }   // Correction_Deduction.2.aspx.cs:395
        public string TransporterString { get; set; }   // Correction_Deduction.2.aspx.cs:396
        public string Mode { get; set; }   // Correction_Deduction.2.aspx.cs:397
        public string IsGrossingUp { get; set; }   // Correction_Deduction.2.aspx.cs:398
        public string IsTransporter { get; set; }   // Correction_Deduction.2.aspx.cs:399
        public string UPDATEINDICATOR { get; set; }   // Correction_Deduction.2.aspx.cs:400
        public string EMAILDED { get; set; }   // Correction_Deduction.2.aspx.cs:401
        public string CONTACTNODED { get; set; }   // Correction_Deduction.2.aspx.cs:404
        public string ADDRESSDED { get; set; }   // Correction_Deduction.2.aspx.cs:405
        public string IDENTNUMDED { get; set; }   // Correction_Deduction.2.aspx.cs:406
        // moved and renamed for formID 2
        public string CorrectionType { get; set; }   // Correction_Deduction.2.aspx.cs:408 -> ordinal 0 "Correction Type"
        public int DeductionSerialNo { get; set; }   // Correction_Deduction.2.aspx.cs:411 -> ordinal 1 "Sl. No."
        public string DeducteeName { get; set; }   // Correction_Deduction.2.aspx.cs:414 -> ordinal 2 "Name (ID)"
        public string PAN { get; set; }   // Correction_Deduction.2.aspx.cs:417 -> ordinal 3 "PAN"
        public string SectionName { get; set; }   // Correction_Deduction.2.aspx.cs:420 -> ordinal 4 "Section"
        public double AmountOfPayment { get; set; }   // Correction_Deduction.2.aspx.cs:423 -> ordinal 5 "Amount of Payment"
        public string AmountPaidCreditedDate { get; set; }   // Correction_Deduction.2.aspx.cs:426 -> ordinal 6 "Paid/Credited Date"
        public double TaxDeductedRate { get; set; }   // Correction_Deduction.2.aspx.cs:429 -> ordinal 7 "Tax Rate"
        public double TaxDeducted { get; set; }   // Correction_Deduction.2.aspx.cs:432 -> ordinal 8 "Tax Deducted"
        public string TaxDeductedDate { get; set; }   // Correction_Deduction.2.aspx.cs:435 -> ordinal 9 "Tax Deducted Date"
        public double IncomeTaxRate { get; set; }   // Correction_Deduction.2.aspx.cs:438 -> ordinal 10 "Income Tax Rate"
        public double IncomeTaxAmount { get; set; }   // Correction_Deduction.2.aspx.cs:441 -> ordinal 11 "Income Tax"
        public double SurchargeRate { get; set; }   // Correction_Deduction.2.aspx.cs:444 -> ordinal 12 "Surcharge Rate"
        public double SurchargeAmount { get; set; }   // Correction_Deduction.2.aspx.cs:447 -> ordinal 13 "Surcharge"
        public double CessRate { get; set; }   // Correction_Deduction.2.aspx.cs:450 -> ordinal 14 "Cess Rate"
        public double CessAmount { get; set; }   // Correction_Deduction.2.aspx.cs:453 -> ordinal 15 "Cess"
        public string ChallanSerialNo { get; set; }   // Correction_Deduction.2.aspx.cs:456 -> ordinal 16 "Challan No."
        public string NonDeductionReasonString { get; set; }   // Correction_Deduction.2.aspx.cs:459 -> ordinal 17 "Remarks for Deduction"
        public string BookEntryString { get; set; }   // Correction_Deduction.2.aspx.cs:462 -> ordinal 18 "Book Entry"
        public string CertNo { get; set; }   // Correction_Deduction.2.aspx.cs:465 -> ordinal 19 "197 Cert No./ 15G/15H UIN"
    }

    /// <summary>Element type of ImportExportForm27.DeductionsForm27 (name not fixed by the code).</summary>
    public class ExportDeductionForm27
    {
        // removed for every form
        public string BranchID { get; set; }   // Correction_Deduction.2.aspx.cs:257
        public string FormID { get; set; }   // Correction_Deduction.2.aspx.cs:258
        public string Quarter { get; set; }   // Correction_Deduction.2.aspx.cs:259
        public string RowNo { get; set; }   // Correction_Deduction.2.aspx.cs:260
        public string Title { get; set; }   // Correction_Deduction.2.aspx.cs:261
        public string StateID { get; set; }   // Correction_Deduction.2.aspx.cs:262
        public string ChallanSerialNoExport { get; set; }   // Correction_Deduction.2.aspx.cs:263
        // removed for formID 3
        public string CustID { get; set; }   // Correction_Deduction.2.aspx.cs:472
        public string DeducteeSerialNo { get; set; }   // Correction_Deduction.2.aspx.cs:474
        public string DeducteeCodeString { get; set; }   // Correction_Deduction.2.aspx.cs:475
        public string FlatDoorBlockNo { get; set; }   // Correction_Deduction.2.aspx.cs:476
        public string NameOfBuilding { get; set; }   // Correction_Deduction.2.aspx.cs:477
        public string StreetRoadName { get; set; }   // Correction_Deduction.2.aspx.cs:478
        public string Area { get; set; }   // Correction_Deduction.2.aspx.cs:479
        public string City { get; set; }   // Correction_Deduction.2.aspx.cs:480
        public string StateName { get; set; }   // Correction_Deduction.2.aspx.cs:481
        public string Pincode { get; set; }   // Correction_Deduction.2.aspx.cs:482
        public string Phone { get; set; }   // Correction_Deduction.2.aspx.cs:483
        public string NonDeductionReason { get; set; }   // Correction_Deduction.2.aspx.cs:484
        public string RemittanceID { get; set; }   // Correction_Deduction.2.aspx.cs:485
        public string CountryID { get; set; }   // Correction_Deduction.2.aspx.cs:486
        public string PANREFERENCE { get; set; }   // Correction_Deduction.2.aspx.cs:487
        public string DeducteeCode { get; set; }   // Correction_Deduction.2.aspx.cs:488
        public string SectionID { get; set; }   // Correction_Deduction.2.aspx.cs:489
        public string EntryType { get; set; }   // Correction_Deduction.2.aspx.cs:490
        public string IncomeTaxRateExport { get; set; }   // Correction_Deduction.2.aspx.cs:491
        public string IncomeTaxAmountExport { get; set; }   // Correction_Deduction.2.aspx.cs:492
        public string SurchargeRateExport { get; set; }   // Correction_Deduction.2.aspx.cs:493
        public string SurchargeAmountExport { get; set; }   // Correction_Deduction.2.aspx.cs:494
        public string CessRateExport { get; set; }   // Correction_Deduction.2.aspx.cs:495
        public string CessAmountExport { get; set; }   // Correction_Deduction.2.aspx.cs:496
        public string IsBookEntry { get; set; }   // Correction_Deduction.2.aspx.cs:497
        public string Mode { get; set; }   // Correction_Deduction.2.aspx.cs:498
        public string IsTransporter { get; set; }   // Correction_Deduction.2.aspx.cs:499
        // moved and renamed for formID 3
        public string CorrectionType { get; set; }   // Correction_Deduction.2.aspx.cs:501 -> ordinal 0 "Correction Type"
        public int DeductionSerialNo { get; set; }   // Correction_Deduction.2.aspx.cs:504 -> ordinal 1 "Sl. No."
        public string DeducteeName { get; set; }   // Correction_Deduction.2.aspx.cs:507 -> ordinal 2 "Name (ID)"
        public string PAN { get; set; }   // Correction_Deduction.2.aspx.cs:510 -> ordinal 3 "PAN"
        public string SectionName { get; set; }   // Correction_Deduction.2.aspx.cs:513 -> ordinal 4 "Section"
        public double AmountOfPayment { get; set; }   // Correction_Deduction.2.aspx.cs:516 -> ordinal 5 "Amount of Payment"
        public string AmountPaidCreditedDate { get; set; }   // Correction_Deduction.2.aspx.cs:519 -> ordinal 6 "Paid/Credited Date"
        public double TaxDeductedRate { get; set; }   // Correction_Deduction.2.aspx.cs:522 -> ordinal 7 "Tax Rate"
        public double TaxDeducted { get; set; }   // Correction_Deduction.2.aspx.cs:525 -> ordinal 8 "Tax Deducted"
        public string TaxDeductedDate { get; set; }   // Correction_Deduction.2.aspx.cs:528 -> ordinal 9 "Tax Deducted Date"
        public double IncomeTaxRate { get; set; }   // Correction_Deduction.2.aspx.cs:531 -> ordinal 10 "Income Tax Rate"
        public double IncomeTaxAmount { get; set; }   // Correction_Deduction.2.aspx.cs:534 -> ordinal 11 "Income Tax"
        public double SurchargeRate { get; set; }   // Correction_Deduction.2.aspx.cs:537 -> ordinal 12 "Surcharge Rate"
        public double SurchargeAmount { get; set; }   // Correction_Deduction.2.aspx.cs:540 -> ordinal 13 "Surcharge"
        public double CessRate { get; set; }   // Correction_Deduction.2.aspx.cs:543 -> ordinal 14 "Cess Rate"
        public double CessAmount { get; set; }   // Correction_Deduction.2.aspx.cs:546 -> ordinal 15 "Cess"
        public string NonDeductionReasonString { get; set; }   // Correction_Deduction.2.aspx.cs:549 -> ordinal 16 "Remarks for Deduction"
        public string BookEntryString { get; set; }   // Correction_Deduction.2.aspx.cs:552 -> ordinal 17 "Book Entry"
        public string CertNo { get; set; }   // Correction_Deduction.2.aspx.cs:555 -> ordinal 18 "197 Cert No./ 15G/15H UIN"
        public string ChallanSerialNo { get; set; }   // Correction_Deduction.2.aspx.cs:558 -> ordinal 19 "Challan No."
        public string ADDRESS5 { get; set; }   // Correction_Deduction.2.aspx.cs:563 -> ordinal 20 "TDS Rate As Per"
        public string ACKNO { get; set; }   // Correction_Deduction.2.aspx.cs:568 -> ordinal 21 "15CA Ack.No."
        public string Particulars { get; set; }   // Correction_Deduction.2.aspx.cs:571 -> ordinal 22 "Nature of Remittance"
        public string COUNTRYNAME { get; set; }   // Correction_Deduction.2.aspx.cs:574 -> ordinal 23 "Country Residence"
        public string ISGROSSINGUP { get; set; }   // Correction_Deduction.2.aspx.cs:577 -> ordinal 24 "Grossing up Indicator"
        public string EMAILDED { get; set; }   // Correction_Deduction.2.aspx.cs:580 -> ordinal 25 "Email ID"
        public string CONTACTNODED { get; set; }   // Correction_Deduction.2.aspx.cs:583 -> ordinal 26 "Contact Number"
        public string ADDRESSDED { get; set; }   // Correction_Deduction.2.aspx.cs:586 -> ordinal 27 "Address of Ded"
        public string IDENTNUMDED { get; set; }   // Correction_Deduction.2.aspx.cs:589 -> ordinal 28 "Identification number"
    }

    /// <summary>Challan export row: every name RemoveChallanColumns removes (method has no caller in the 13 files).</summary>
    public class ExportChallanRow
    {
        public string ChallanID { get; set; }   // Correction_Deduction.2.aspx.cs:604
        public string BranchID { get; set; }   // Correction_Deduction.2.aspx.cs:605
        public string FormType { get; set; }   // Correction_Deduction.2.aspx.cs:606
        public string Quarter { get; set; }   // Correction_Deduction.2.aspx.cs:607
        public string EReturnID { get; set; }   // Correction_Deduction.2.aspx.cs:608
        public string LinkDeductionCount { get; set; }   // Correction_Deduction.2.aspx.cs:609
        public string IsNillChallan { get; set; }   // Correction_Deduction.2.aspx.cs:610
        public string IsUpdateChallan { get; set; }   // Correction_Deduction.2.aspx.cs:611
        public string CorrectionStatus { get; set; }   // Correction_Deduction.2.aspx.cs:612
        public string IncomeTaxExport { get; set; }   // Correction_Deduction.2.aspx.cs:614
        public string SurchargeExport { get; set; }   // Correction_Deduction.2.aspx.cs:615
        public string EducationCessExport { get; set; }   // Correction_Deduction.2.aspx.cs:616
        public string InterestExport { get; set; }   // Correction_Deduction.2.aspx.cs:617
        public string PenaltyExport { get; set; }   // Correction_Deduction.2.aspx.cs:618
        public string OthersExport { get; set; }   // Correction_Deduction.2.aspx.cs:619
        public string LastTotalChallanAmount { get; set; }   // Correction_Deduction.2.aspx.cs:620
        public string LastBankChallanNumber { get; set; }   // Correction_Deduction.2.aspx.cs:621
        public string TransferVoucherNumber { get; set; }   // Correction_Deduction.2.aspx.cs:622
        public string LastTransferVoucherNumber { get; set; }   // Correction_Deduction.2.aspx.cs:623
        public string LastChallanPaidDate { get; set; }   // Correction_Deduction.2.aspx.cs:624
        public string BankID { get; set; }   // Correction_Deduction.2.aspx.cs:625
        public string LastBankID { get; set; }   // Correction_Deduction.2.aspx.cs:626
        public string LastBankBsrCode { get; set; }   // Correction_Deduction.2.aspx.cs:627
        public string ModeOfPayment { get; set; }   // Correction_Deduction.2.aspx.cs:628
        public string SectionID { get; set; }   // Correction_Deduction.2.aspx.cs:629
        public string TransactionReferenceNumber { get; set; }   // Correction_Deduction.2.aspx.cs:630
        public string IsLinked { get; set; }   // Correction_Deduction.2.aspx.cs:631
        public string IsCompany { get; set; }   // Correction_Deduction.2.aspx.cs:632
        public string TotalDedAmount { get; set; }   // Correction_Deduction.2.aspx.cs:633
        public string DateOfDebit { get; set; }   // Correction_Deduction.2.aspx.cs:634
    }
}
