/*
 * Helpers for a deductions correction page. The first method loads deductions flagged for deletion
 * into a repeater and refreshes the list of updated serial numbers. GetTableFromList copies a list
 * of objects into a DataTable by reflection. RemoveDeductionColumns and RemoveChallanColumns then
 * strip, reorder and rename columns by their exact names for each form type. ConvertToRecordset
 * copies any DataTable into an in-memory ADODB recordset, and TranslateType maps its column types.
 * The rest are small checks on text values (dates, non-negative numbers, a 15CA acknowledgement
 * number, a name with a bracketed number, a certificate number) and quarter start and end dates
 * built from the session financial year and the page's _quarter.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;
using NPOI;
using Jalsano.Framework;

using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;

using ADODB;

#endregion Using Directives

public partial class Correction_Deduction : BasePage
{
    #region Methods

    /// <summary>
    /// Binds one page of deductions marked for deletion to rptrUpdatedBulkDeductions, then reloads
    /// UpdatedItems for the whole branch, form and quarter, not just this page.
    /// </summary>
    private void LoadUpdatedBulkDeleteDeductions(int pageIndex, int pageSize, string updateItems, string deleteItems)
    {
        // The facade receives the page window and the pending update and delete lists, together
        // with the branch from the session and the page's form type and quarter as ints.
        List<eReturnDeductee> updatedDeductees = new CorrectionFacade().GetUpdatedDeductionDetailsBulkUpdate(pageIndex, pageSize, SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter, updateItems, deleteItems);
        // The where clause keeps only ForDeletion rows, so the nested conditional below yields
        // "Delete" for every row that reaches it.
        var lstUpdatedDeductions = (from ded in updatedDeductees
                                   where ded.CorrectionStatus == CorrectionStatus.ForDeletion
                                   select new
                                   {
                                       // Maps each correction status to its display label; a
                                       // status matching none of the four gives an empty string.
                                       CorrectionType = (ded.CorrectionStatus == CorrectionStatus.ForUpdation ? "Update" : (ded.CorrectionStatus == CorrectionStatus.ForPANUpdation ? "PAN Update" : (ded.CorrectionStatus == CorrectionStatus.ForDeletion ? "Delete" : (ded.CorrectionStatus == CorrectionStatus.ForAddition ? "Add" : "")))),
                                       DeductionSerialNo = ded.DeductionSerialNo,
                                       DeducteeSerialNo = ded.DeducteeSerialNo,
                                       DeducteeName = ded.DeducteeName,
                                       PAN = ded.DeducteePAN,
                                       SectionName = ded.SectionName,
                                       SectionID = ded.SectionID,
                                       AmountOfPayment = ded.PaymentMade,
                                       AmountPaidCreditedDate = ded.PaymentDate.ToString("dd/MM/yyyy"),
                                       IncomeTaxRate = ded.IncomeTaxRate,
                                       IncomeTaxAmount = ded.IncomeTax,
                                       SurchargeRate = ded.SurchargeRate,
                                       SurchargeAmount = ded.Surcharge,
                                       CessRate = ded.EducationCessRate,
                                       CessAmount = ded.EducationCess,
                                       TaxDeductedRate = ded.TaxDeductedRate,
                                       TaxDeducted = ded.TaxDeducted,
                                       TaxDeductedDate = ded.TaxDeductedDate == Common.DefaultDate ? "" : ded.TaxDeductedDate.ToString("dd/MM/yyyy"),
                                       ChallanSerialNo = ded.ChallanSerialNo.ToString() == "0" ? "" : ded.ChallanSerialNo.ToString(),
                                       NonDeductionReasonString = GetNonDeductionReason(ded.NonDeductionReason, ded.SectionID),
                                       BookEntryString = ded.BookEntry ? "Yes" : "No",
                                       GrossingUp = ded.GrossingUpIndicator == "True" ? "Yes" : "No"
                                   }).ToList();

        // The repeater binds to anonymous objects, so its templates must use the property names
        // chosen in the projection above.
        rptrUpdatedBulkDeductions.DataSource = lstUpdatedDeductions;
        rptrUpdatedBulkDeductions.DataBind();

        // Shrinks the panel to 250 when fewer than 5 rows are shown; otherwise its height is left
        // as it was.
        if (lstUpdatedDeductions.Count < 5)
        {
            navPanel.Height = 250;
        }

        // Taken after binding and without paging, so it covers every updated serial number for the
        // branch, form type and quarter.
        UpdatedItems = new CorrectionFacade().GetUpdatedDeductionSlNosList(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter);

    }
    /// <summary>
    /// Builds a disconnected, client-side recordset with one field per column and one record per
    /// row, in the same order as the table.
    /// </summary>
    public static ADODB.Recordset ConvertToRecordset(DataTable inTable)
    {
        ADODB.Recordset result = new ADODB.Recordset();
        // Sets a client cursor before Open, so the recordset is held in memory with no connection
        // behind it.
        result.CursorLocation = ADODB.CursorLocationEnum.adUseClient;

        // ADO only accepts appended fields while a recordset is closed, so every field is defined
        // here before Open is called.
        ADODB.Fields resultFields = result.Fields;
        System.Data.DataColumnCollection inColumns = inTable.Columns;

        foreach (DataColumn inColumn in inColumns)
        {
            // Each field keeps the column name, the ADO type from TranslateType, the column
            // MaxLength and a nullable flag taken from AllowDBNull.
            resultFields.Append(inColumn.ColumnName
                , TranslateType(inColumn.DataType)
                , inColumn.MaxLength
                , inColumn.AllowDBNull ? ADODB.FieldAttributeEnum.adFldIsNullable :
                                                ADODB.FieldAttributeEnum.adFldUnspecified
                , null);
        }

        // Opening with missing source and connection arguments creates an empty fabricated
        // recordset that is static and uses optimistic locking.
        result.Open(System.Reflection.Missing.Value
                , System.Reflection.Missing.Value
                , ADODB.CursorTypeEnum.adOpenStatic
                , ADODB.LockTypeEnum.adLockOptimistic, 0);

        foreach (DataRow dr in inTable.Rows)
        {
            // AddNew adds a blank record and makes it current, so the field assignments that
            // follow fill that record.
            result.AddNew(System.Reflection.Missing.Value, System.Reflection.Missing.Value);

            for (int columnIndex = 0; columnIndex < inColumns.Count; columnIndex++)
            {
                // Copies by index, which works because the fields were appended in the same order
                // as the columns.
                resultFields[columnIndex].Value = dr[columnIndex];
            }
        }
        return result;
    }
    /// <summary>
    /// Chooses the ADO type by the full CLR type name. For example, System.Int32 becomes adInteger
    /// and System.Decimal becomes adCurrency.
    /// </summary>
    private static ADODB.DataTypeEnum TranslateType(Type columnType)
    {
        switch (columnType.UnderlyingSystemType.ToString())
        {
            case "System.Boolean":
                return ADODB.DataTypeEnum.adBoolean;

            case "System.Byte":
                return ADODB.DataTypeEnum.adUnsignedTinyInt;

            case "System.Char":
                return ADODB.DataTypeEnum.adChar;

            case "System.DateTime":
                return ADODB.DataTypeEnum.adDate;

            case "System.Decimal":
                return ADODB.DataTypeEnum.adCurrency;

            case "System.Double":
                return ADODB.DataTypeEnum.adDouble;

            case "System.Int16":
                return ADODB.DataTypeEnum.adSmallInt;

            case "System.Int32":
                return ADODB.DataTypeEnum.adInteger;

            case "System.Int64":
                return ADODB.DataTypeEnum.adBigInt;

            case "System.SByte":
                return ADODB.DataTypeEnum.adTinyInt;

            case "System.Single":
                return ADODB.DataTypeEnum.adSingle;

            case "System.UInt16":
                return ADODB.DataTypeEnum.adUnsignedSmallInt;

            case "System.UInt32":
                return ADODB.DataTypeEnum.adUnsignedInt;

            case "System.UInt64":
                return ADODB.DataTypeEnum.adUnsignedBigInt;

            case "System.String":
            // Strings, and any type not listed above, such as Guid or TimeSpan, become adVarChar.
            default:
                return ADODB.DataTypeEnum.adVarChar;
        }
    }

    /// <summary>
    /// Creates the directory, including any missing parent directories, only when it does not
    /// already exist.
    /// </summary>
    private void CreateFolder(string folderPath)
    {
        if (!Directory.Exists(folderPath))
            Directory.CreateDirectory(folderPath);
    }

    /// <summary>
    /// Creates one column per public property of type, named after the property and typed as it,
    /// then adds one row per list item. Null and blank values become empty strings.
    /// </summary>
    private DataTable GetTableFromList(Type type, IList list)
    {
        // The table is named after the type, and its column names are exactly the property names
        // that the column-removal methods below look up.
        DataTable returnTable = new DataTable(type.Name);

        foreach (var info in type.GetProperties())
        {
            returnTable.Columns.Add(new DataColumn(info.Name, info.PropertyType));
        }

        foreach (var value in list)
        {
            DataRow row = returnTable.NewRow();

            foreach (var prop in type.GetProperties())
            {
                // These two properties always export as 0, whatever the object holds.
                if (string.Compare(prop.Name, "TitleExportImport") == 0 || string.Compare(prop.Name, "UPDATEINDICATOR") == 0)
                {
                    row[prop.Name] = 0;
                    continue;
                }
                // For these two properties a value of "0" exports as an empty cell; the value is
                // read with ToString, so it must not be null here.
                if (string.Compare(prop.Name, "CertNo") == 0 || string.Compare(prop.Name, "CONTACTNODED") == 0)
                {
                    if (prop.GetValue(value, null).ToString() == "0")
                    {
                        row[prop.Name] = "";
                    }
                    else
                    {
                        row[prop.Name] = prop.GetValue(value, null); 
                    }

                }
                else if (prop.GetValue(value, null) == null)
                {
                    // Null property values are stored as empty strings rather than DBNull.
                    row[prop.Name] = "";
                }
                else if (prop.GetValue(value, null) == "" || prop.GetValue(value, null) == " ")
                {
                    // Values checked against the "" and " " literals are also stored as empty
                    // strings.
                    row[prop.Name] = "";
                }
                else
                {
                    row[prop.Name] = prop.GetValue(value, null);
                }
            }

            returnTable.Rows.Add(row);
        }

        return returnTable;
    }


    /// <summary>
    /// Removes the columns shared by all forms, then for Form24, Form26 and Form27 removes more
    /// columns and moves and renames the rest into a fixed export order. Columns.Remove throws
    /// ArgumentException when a named column is absent, so the table must contain every column
    /// named for its form. Any other formID gets only the shared removals.
    /// </summary>
    private DataTable RemoveDeductionColumns(DataTable table, int formID)
    {
        table.Columns.Remove("BranchID");
        table.Columns.Remove("FormID");
        table.Columns.Remove("Quarter");
        table.Columns.Remove("RowNo");
        table.Columns.Remove("Title");
        table.Columns.Remove("StateID");
        table.Columns.Remove("ChallanSerialNoExport");
        // Ordinals are set in rising order, so placing a column at index n only moves columns at n
        // or later and leaves those already placed at 0..n-1 untouched. Columns that are not
        // placed keep their relative order after the last placed one.
        switch (formID)
        {
            case (int)FormType.Form24:
                table.Columns.Remove("CustID");
                table.Columns.Remove("DeductionID");
                table.Columns.Remove("StateName");
                table.Columns.Remove("Phone");
                table.Columns.Remove("Email");
                table.Columns.Remove("NonDeductionReason");
                table.Columns.Remove("PANREFERENCE");
                table.Columns.Remove("DeducteeID");
                table.Columns.Remove("SectionID");
                table.Columns.Remove("EntryType");
                table.Columns.Remove("IncomeTaxAmountExport");
                table.Columns.Remove("CessRateExport");
                table.Columns.Remove("CessAmountExport");
                table.Columns.Remove("Mode");

                // Each column is moved first and renamed second, because the move looks it up by
                // its old name.
                table.Columns["CorrectionType"].SetOrdinal(0);
                table.Columns["CorrectionType"].ColumnName = "Correction Type";

                table.Columns["DeductionSerialNo"].SetOrdinal(1);
                table.Columns["DeductionSerialNo"].ColumnName = "Sl. No.";

                table.Columns["DeducteeName"].SetOrdinal(2);
                table.Columns["DeducteeName"].ColumnName = "Name (ID)";

                table.Columns["PAN"].SetOrdinal(3);
                table.Columns["PAN"].ColumnName = "PAN";

                table.Columns["SectionName"].SetOrdinal(4);
                table.Columns["SectionName"].ColumnName = "Section";

                table.Columns["AmountOfPayment"].SetOrdinal(5);
                table.Columns["AmountOfPayment"].ColumnName = "Amount of Payment";

                table.Columns["AmountPaidCreditedDate"].SetOrdinal(6);
                table.Columns["AmountPaidCreditedDate"].ColumnName = "Paid/Credited Date";

                table.Columns["TaxDeductedRate"].SetOrdinal(7);
                table.Columns["TaxDeductedRate"].ColumnName = "Tax Rate";

                table.Columns["TaxDeducted"].SetOrdinal(8);
                table.Columns["TaxDeducted"].ColumnName = "Tax Deducted";

                table.Columns["TaxDeductedDate"].SetOrdinal(9);
                table.Columns["TaxDeductedDate"].ColumnName = "Tax Deducted Date";

                table.Columns["IncomeTaxRate"].SetOrdinal(10);
                table.Columns["IncomeTaxRate"].ColumnName = "Income Tax Rate";

                table.Columns["IncomeTaxAmount"].SetOrdinal(11);
                table.Columns["IncomeTaxAmount"].ColumnName = "Income Tax";

                table.Columns["SurchargeRate"].SetOrdinal(12);
                table.Columns["SurchargeRate"].ColumnName = "Surcharge Rate";

                table.Columns["SurchargeAmount"].SetOrdinal(13);
                table.Columns["SurchargeAmount"].ColumnName = "Surcharge Amount";

                table.Columns["CessRate"].SetOrdinal(14);
                table.Columns["CessRate"].ColumnName = "Cess Rate";

                table.Columns["CessAmount"].SetOrdinal(15);
                table.Columns["CessAmount"].ColumnName = "Cess";

                // Form24 takes its remarks from NonDeductionReasonExport; Form26 and Form27 use
                // NonDeductionReasonString.
                table.Columns["NonDeductionReasonExport"].SetOrdinal(16);
                table.Columns["NonDeductionReasonExport"].ColumnName = "Remarks for Deduction";

                table.Columns["BookEntryString"].SetOrdinal(17);
                table.Columns["BookEntryString"].ColumnName = "Book Entry";

                table.Columns["CertNo"].SetOrdinal(18);
                table.Columns["CertNo"].ColumnName = "197 Cert No./ 15G/15H UIN";

                table.Columns["ChallanSerialNo"].SetOrdinal(19);
                table.Columns["ChallanSerialNo"].ColumnName = "Challan No.";
                
                break;

            // Form26 removes far more columns than Form24 and places Challan No. at 16, ahead of
            // the remarks, instead of last.
            case (int)FormType.Form26:
                table.Columns.Remove("DeductionID");
                table.Columns.Remove("FinancialYear");
                table.Columns.Remove("CorrectionStatus");
                table.Columns.Remove("EReturnID");
                table.Columns.Remove("IsPANValidatedByITD");
                table.Columns.Remove("UTN");
                table.Columns.Remove("IsTaxInfoEditable");
                table.Columns.Remove("FormType");
                table.Columns.Remove("CustID");
                table.Columns.Remove("DeducteeSerialNo");
                table.Columns.Remove("TDSRateasPer");
                table.Columns.Remove("DeducteeCodeString");
                table.Columns.Remove("FlatDoorBlockNo");
                table.Columns.Remove("NameOfBuilding");
                table.Columns.Remove("StreetRoadName");
                table.Columns.Remove("Area");
                table.Columns.Remove("City");
                table.Columns.Remove("StateName");
                table.Columns.Remove("Pincode");
                table.Columns.Remove("Phone");
                table.Columns.Remove("Email");
                table.Columns.Remove("AckNo");
                table.Columns.Remove("NonDeductionReason");
                table.Columns.Remove("RemittanceID");
                table.Columns.Remove("CountryID");
                table.Columns.Remove("CountryName");
                table.Columns.Remove("Particulars");
                table.Columns.Remove("ChallanEReturnID");
                table.Columns.Remove("PANREFERENCE");
                table.Columns.Remove("DeducteeID");
                table.Columns.Remove("TitleExportImport");
                table.Columns.Remove("DeducteeCode");
                table.Columns.Remove("SectionID");
                table.Columns.Remove("EntryType");
                table.Columns.Remove("IncomeTaxRateExport");
                table.Columns.Remove("IncomeTaxAmountExport");
                table.Columns.Remove("SurchargeRateExport");
                table.Columns.Remove("SurchargeAmountExport");
                table.Columns.Remove("CessRateExport");
                table.Columns.Remove("CessAmountExport");
                table.Columns.Remove("IsBookEntry");
                table.Columns.Remove("TransporterString");
                table.Columns.Remove("Mode");
                table.Columns.Remove("IsGrossingUp");
                table.Columns.Remove("IsTransporter");
                table.Columns.Remove("UPDATEINDICATOR");
                table.Columns.Remove("EMAILDED");
                table.Columns.Remove("CONTACTNODED");
                table.Columns.Remove("ADDRESSDED");
                table.Columns.Remove("IDENTNUMDED");

                table.Columns["CorrectionType"].SetOrdinal(0);
                table.Columns["CorrectionType"].ColumnName = "Correction Type";

                table.Columns["DeductionSerialNo"].SetOrdinal(1);
                table.Columns["DeductionSerialNo"].ColumnName = "Sl. No.";

                table.Columns["DeducteeName"].SetOrdinal(2);
                table.Columns["DeducteeName"].ColumnName = "Name (ID)";

                table.Columns["PAN"].SetOrdinal(3);
                table.Columns["PAN"].ColumnName = "PAN";

                table.Columns["SectionName"].SetOrdinal(4);
                table.Columns["SectionName"].ColumnName = "Section";

                table.Columns["AmountOfPayment"].SetOrdinal(5);
                table.Columns["AmountOfPayment"].ColumnName = "Amount of Payment";

                table.Columns["AmountPaidCreditedDate"].SetOrdinal(6);
                table.Columns["AmountPaidCreditedDate"].ColumnName = "Paid/Credited Date";

                table.Columns["TaxDeductedRate"].SetOrdinal(7);
                table.Columns["TaxDeductedRate"].ColumnName = "Tax Rate";

                table.Columns["TaxDeducted"].SetOrdinal(8);
                table.Columns["TaxDeducted"].ColumnName = "Tax Deducted";

                table.Columns["TaxDeductedDate"].SetOrdinal(9);
                table.Columns["TaxDeductedDate"].ColumnName = "Tax Deducted Date";

                table.Columns["IncomeTaxRate"].SetOrdinal(10);
                table.Columns["IncomeTaxRate"].ColumnName = "Income Tax Rate";

                table.Columns["IncomeTaxAmount"].SetOrdinal(11);
                table.Columns["IncomeTaxAmount"].ColumnName = "Income Tax";

                table.Columns["SurchargeRate"].SetOrdinal(12);
                table.Columns["SurchargeRate"].ColumnName = "Surcharge Rate";

                table.Columns["SurchargeAmount"].SetOrdinal(13);
                table.Columns["SurchargeAmount"].ColumnName = "Surcharge";

                table.Columns["CessRate"].SetOrdinal(14);
                table.Columns["CessRate"].ColumnName = "Cess Rate";

                table.Columns["CessAmount"].SetOrdinal(15);
                table.Columns["CessAmount"].ColumnName = "Cess";

                table.Columns["ChallanSerialNo"].SetOrdinal(16);
                table.Columns["ChallanSerialNo"].ColumnName = "Challan No.";

                table.Columns["NonDeductionReasonString"].SetOrdinal(17);
                table.Columns["NonDeductionReasonString"].ColumnName = "Remarks for Deduction";

                table.Columns["BookEntryString"].SetOrdinal(18);
                table.Columns["BookEntryString"].ColumnName = "Book Entry";

                table.Columns["CertNo"].SetOrdinal(19);
                table.Columns["CertNo"].ColumnName = "197 Cert No./ 15G/15H UIN";

                break;

            // Form27 keeps the remittance, country, grossing-up and deductee contact columns and
            // places them at 20 to 28 after the shared ones.
            case (int)FormType.Form27:
                table.Columns.Remove("CustID");

                table.Columns.Remove("DeducteeSerialNo");
                table.Columns.Remove("DeducteeCodeString");
                table.Columns.Remove("FlatDoorBlockNo");
                table.Columns.Remove("NameOfBuilding");
                table.Columns.Remove("StreetRoadName");
                table.Columns.Remove("Area");
                table.Columns.Remove("City");
                table.Columns.Remove("StateName");
                table.Columns.Remove("Pincode");
                table.Columns.Remove("Phone");
                table.Columns.Remove("NonDeductionReason");
                table.Columns.Remove("RemittanceID");
                table.Columns.Remove("CountryID");
                table.Columns.Remove("PANREFERENCE");
                table.Columns.Remove("DeducteeCode");
                table.Columns.Remove("SectionID");
                table.Columns.Remove("EntryType");
                table.Columns.Remove("IncomeTaxRateExport");
                table.Columns.Remove("IncomeTaxAmountExport");
                table.Columns.Remove("SurchargeRateExport");
                table.Columns.Remove("SurchargeAmountExport");
                table.Columns.Remove("CessRateExport");
                table.Columns.Remove("CessAmountExport");
                table.Columns.Remove("IsBookEntry");
                table.Columns.Remove("Mode");
                table.Columns.Remove("IsTransporter");

                table.Columns["CorrectionType"].SetOrdinal(0);
                table.Columns["CorrectionType"].ColumnName = "Correction Type";

                table.Columns["DeductionSerialNo"].SetOrdinal(1);
                table.Columns["DeductionSerialNo"].ColumnName = "Sl. No.";

                table.Columns["DeducteeName"].SetOrdinal(2);
                table.Columns["DeducteeName"].ColumnName = "Name (ID)";

                table.Columns["PAN"].SetOrdinal(3);
                table.Columns["PAN"].ColumnName = "PAN";

                table.Columns["SectionName"].SetOrdinal(4);
                table.Columns["SectionName"].ColumnName = "Section";

                table.Columns["AmountOfPayment"].SetOrdinal(5);
                table.Columns["AmountOfPayment"].ColumnName = "Amount of Payment";

                table.Columns["AmountPaidCreditedDate"].SetOrdinal(6);
                table.Columns["AmountPaidCreditedDate"].ColumnName = "Paid/Credited Date";

                table.Columns["TaxDeductedRate"].SetOrdinal(7);
                table.Columns["TaxDeductedRate"].ColumnName = "Tax Rate";

                table.Columns["TaxDeducted"].SetOrdinal(8);
                table.Columns["TaxDeducted"].ColumnName = "Tax Deducted";

                table.Columns["TaxDeductedDate"].SetOrdinal(9);
                table.Columns["TaxDeductedDate"].ColumnName = "Tax Deducted Date";

                table.Columns["IncomeTaxRate"].SetOrdinal(10);
                table.Columns["IncomeTaxRate"].ColumnName = "Income Tax Rate";

                table.Columns["IncomeTaxAmount"].SetOrdinal(11);
                table.Columns["IncomeTaxAmount"].ColumnName = "Income Tax";

                table.Columns["SurchargeRate"].SetOrdinal(12);
                table.Columns["SurchargeRate"].ColumnName = "Surcharge Rate";

                table.Columns["SurchargeAmount"].SetOrdinal(13);
                table.Columns["SurchargeAmount"].ColumnName = "Surcharge";

                table.Columns["CessRate"].SetOrdinal(14);
                table.Columns["CessRate"].ColumnName = "Cess Rate";

                table.Columns["CessAmount"].SetOrdinal(15);
                table.Columns["CessAmount"].ColumnName = "Cess";

                table.Columns["NonDeductionReasonString"].SetOrdinal(16);
                table.Columns["NonDeductionReasonString"].ColumnName = "Remarks for Deduction";

                table.Columns["BookEntryString"].SetOrdinal(17);
                table.Columns["BookEntryString"].ColumnName = "Book Entry";

                table.Columns["CertNo"].SetOrdinal(18);
                table.Columns["CertNo"].ColumnName = "197 Cert No./ 15G/15H UIN";

                table.Columns["ChallanSerialNo"].SetOrdinal(19);
                table.Columns["ChallanSerialNo"].ColumnName = "Challan No.";

                // DataColumnCollection finds a column by name regardless of case when there is no
                // case-exact match, so spellings such as ACKNO and ISGROSSINGUP can reach columns
                // named differently in case.
                table.Columns["ADDRESS5"].SetOrdinal(20);
                table.Columns["ADDRESS5"].ColumnName = "TDS Rate As Per";

                table.Columns["ACKNO"].SetOrdinal(21);
                table.Columns["ACKNO"].ColumnName = "15CA Ack.No.";

                table.Columns["Particulars"].SetOrdinal(22);
                table.Columns["Particulars"].ColumnName = "Nature of Remittance";

                table.Columns["COUNTRYNAME"].SetOrdinal(23);
                table.Columns["COUNTRYNAME"].ColumnName = "Country Residence";

                table.Columns["ISGROSSINGUP"].SetOrdinal(24);
                table.Columns["ISGROSSINGUP"].ColumnName = "Grossing up Indicator";

                table.Columns["EMAILDED"].SetOrdinal(25);
                table.Columns["EMAILDED"].ColumnName = "Email ID";

                table.Columns["CONTACTNODED"].SetOrdinal(26);
                table.Columns["CONTACTNODED"].ColumnName = "Contact Number";

                table.Columns["ADDRESSDED"].SetOrdinal(27);
                table.Columns["ADDRESSDED"].ColumnName = "Address of Ded";

                table.Columns["IDENTNUMDED"].SetOrdinal(28);
                table.Columns["IDENTNUMDED"].ColumnName = "Identification number";
                break;
            default:
                break;
        }
        return table;
    }

    /// <summary>
    /// Removes a fixed set of challan columns by name and returns the same table. formID does not
    /// change what is removed, and every named column must exist or Remove throws.
    /// </summary>
    private DataTable RemoveChallanColumns(DataTable challanTable, int formID)
    {
        challanTable.Columns.Remove("ChallanID");
        challanTable.Columns.Remove("BranchID");
        challanTable.Columns.Remove("FormType");
        challanTable.Columns.Remove("Quarter");
        challanTable.Columns.Remove("EReturnID");
        challanTable.Columns.Remove("LinkDeductionCount");
        challanTable.Columns.Remove("IsNillChallan");
        challanTable.Columns.Remove("IsUpdateChallan");
        challanTable.Columns.Remove("CorrectionStatus");

        challanTable.Columns.Remove("IncomeTaxExport");
        challanTable.Columns.Remove("SurchargeExport");
        challanTable.Columns.Remove("EducationCessExport");
        challanTable.Columns.Remove("InterestExport");
        challanTable.Columns.Remove("PenaltyExport");
        challanTable.Columns.Remove("OthersExport");
        challanTable.Columns.Remove("LastTotalChallanAmount");
        challanTable.Columns.Remove("LastBankChallanNumber");
        challanTable.Columns.Remove("TransferVoucherNumber");
        challanTable.Columns.Remove("LastTransferVoucherNumber");
        challanTable.Columns.Remove("LastChallanPaidDate");
        challanTable.Columns.Remove("BankID");
        challanTable.Columns.Remove("LastBankID");
        challanTable.Columns.Remove("LastBankBsrCode");
        challanTable.Columns.Remove("ModeOfPayment");
        challanTable.Columns.Remove("SectionID");
        challanTable.Columns.Remove("TransactionReferenceNumber");
        challanTable.Columns.Remove("IsLinked");
        challanTable.Columns.Remove("IsCompany");
        challanTable.Columns.Remove("TotalDedAmount");
        challanTable.Columns.Remove("DateOfDebit");

        return challanTable;
    }
    /// <summary>
    /// Returns false when DateTime.Parse throws for any reason, including null input, so the
    /// accepted formats follow the current culture.
    /// </summary>
    private bool IsDate(string strtemp)
    {
        bool blnflg = true;
        try
        {
            DateTime.Parse(strtemp);
        }
        catch
        {
            blnflg = false;
        }

        return blnflg;
    }

    /// <summary>
    /// True only for text that parses as a double and is not negative. For example, "12.5" is true,
    /// while "-3" and "abc" are false, and null gives false because TryParse fails.
    /// </summary>
    private bool fnCheckNumberInExcel(string strTemp)
    {
        double number;
        bool isNumeric = double.TryParse(strTemp, out number);
        if (isNumeric == false || number < 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Rounds the payment, takes 20 percent, subtracts 10 and never returns below 0. For example,
    /// 1000.4 rounds to 1000, gives 200 and returns 190; 40 gives 8, then -2, and returns 0.
    /// </summary>
    private double CalcTDSForPANNotAvailable(double AmountOfPayment, double Surcharge)
    {
        double returnVal;

        // Math.Round uses banker's rounding by default, so 1000.5 rounds to 1000 and 1001.5 rounds
        // to 1002.
        returnVal = Math.Round(AmountOfPayment) * 20 / 100;

        returnVal = returnVal - 10;

        if (returnVal < 0)
            returnVal = 0;


        return returnVal;
    }

    /// <summary>
    /// Returns an empty string when the number is valid and an error message otherwise; an empty or
    /// all-space value counts as valid.
    /// </summary>
    private string Check15CAAckNo(string strAckNo)
    {
        bool blnErrorFlag = false;
        string strErrMsg = String.Empty;
        // Trimming happens before the length check, so padded input is judged on its trimmed
        // length; null input throws here.
        strAckNo = strAckNo.Trim().ToUpper();

        if (strAckNo.Length > 0)
        {
            if (strAckNo.Length < 12 || strAckNo.Length > 15)
            {
                strErrMsg = "15CA Acknowledgement No. should be of 12-15 characters.";
                blnErrorFlag = true;
            }

        }
        int length = strAckNo.Length;

        if (blnErrorFlag == false)
        {
            // Runs only when the length passed. For example, "ABC-123456789" has 13 characters but
            // fails at the hyphen, and Char.IsLetterOrDigit also accepts non-Latin letters and
            // digits.
            for (int i = 0; i < length; i++)
            {
                bool isValid = Char.IsLetterOrDigit(strAckNo, i);
                if (isValid == false)
                {
                    strErrMsg = "15CA Acknowledgement No. can contain only alphabets and numbers.";
                    blnErrorFlag = true;
                    break;
                }
            }
        }

        return strErrMsg;
    }

    /// <summary>
    /// Requires the text to contain both '(' and ')' and checks the part from the last '(' onward.
    /// For example, "Name (123)" gives "(123)", which passes with index 0 '(' and indexes 1 to 3
    /// digits, while "Name (12A)" fails and "Name" with no brackets returns false.
    /// </summary>
    private bool CheckNameFormat(string strName)
    {
        if (strName.Contains('(') && strName.Contains(')'))
        {
            string strBracketsContent = strName.Substring(strName.LastIndexOf('('));
            int lastCloseBracketIndex = strBracketsContent.LastIndexOf(')');

            // Only characters before the last ')' of that part are checked, so any text after it
            // is ignored.
            for (int i = 0; i < lastCloseBracketIndex; i++)
            {
                if (i == 0)
                {
                    if (strBracketsContent.ElementAt(i) != '(')
                    {
                        return false;
                    }
                }
                else if (i == strBracketsContent.LastIndexOf(')'))
                {
                    if (strBracketsContent.ElementAt(i) != ')')
                    {
                        return false;
                    }
                }
                else if (!Char.IsNumber(strBracketsContent.ElementAt(i)))
                {
                    return false;
                }
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns an empty string for a valid certificate number, or the first problem found: exactly
    /// 10 characters, positions 1-4 and 7-9 digits, positions 5, 6 and 10 letters.
    /// </summary>
    private string ValidateCertNoUS197(string strCertNo)
    {
        string strTemp = string.Empty;
        string strMsg = "'U/S 197 Certificate No.' is not correct. ";

        if (strCertNo.Length != 10)
            strTemp = strMsg + "It should be of 10 Characters.";
        else
        {
            // Stops at the first bad position. For example, "1234A1567C" fails at index 5, and the
            // message reports it as the "6th Character".
            for (int i = 0; i < 10; i++)
            {
                if (i >= 0 && i <= 3)
                {
                    if (!Char.IsNumber(strCertNo.ElementAt(i)))
                    {
                        strTemp = strMsg + "First 4 Characters should be numbers only.";
                        break;
                    }
                }
                else if (i >= 6 && i <= 8)
                {
                    if (!Char.IsNumber(strCertNo.ElementAt(i)))
                    {
                        strTemp = strMsg + "Characters in 7 to 9 position should be numbers only.";
                        break;
                    }
                }
                else if (i == 4 || i == 5 || i == 9)
                {
                    if (!Char.IsLetter(strCertNo.ElementAt(i)))
                    {
                        strTemp = strMsg + (i + 1) + "th Character should be alphabet only.";
                        break;
                    }
                }
            }
        }

        return strTemp;
    }

    /// <summary>
    /// Gives the last day of the current quarter as dd/MM/yyyy. Quarters 1 to 3 use the session
    /// financial year Y and quarter 4 uses Y+1, so quarter 4 gives "31/03/" followed by Y+1. An
    /// unrecognised quarter returns an empty string.
    /// </summary>
    private string FnDteQuarterEnd()
    {
        string strReturn = "";

        switch (_quarter)
        {
            case Quarter.Quarter1:
                strReturn = "30/06/" + Common.ConvertToInt(SessionHelper.Current.FinYear);
                break;

            case Quarter.Quarter2:
                strReturn = "30/09/" + Common.ConvertToInt(SessionHelper.Current.FinYear);
                break;

            case Quarter.Quarter3:
                strReturn = "31/12/" + Common.ConvertToInt(SessionHelper.Current.FinYear);
                break;

            case Quarter.Quarter4:
                strReturn = "31/03/" + (Common.ConvertToInt(SessionHelper.Current.FinYear) + 1);
                break;

            default:
                break;
        }

        return strReturn;
    }

    /// <summary>
    /// The start-date counterpart of FnDteQuarterEnd, with the same year rule: quarter 4 gives
    /// "01/01/" followed by Y+1, and an unrecognised quarter returns an empty string.
    /// </summary>
    private string FnDteQuarterStart()
    {
        string strReturn = "";

        switch (_quarter)
        {
            case Quarter.Quarter1:
                strReturn = "01/04/" + Common.ConvertToInt(SessionHelper.Current.FinYear);
                break;

            case Quarter.Quarter2:
                strReturn = "01/07/" + Common.ConvertToInt(SessionHelper.Current.FinYear);
                break;

            case Quarter.Quarter3:
                strReturn = "01/10/" + Common.ConvertToInt(SessionHelper.Current.FinYear);
                break;

            case Quarter.Quarter4:
                strReturn = "01/01/" + (Common.ConvertToInt(SessionHelper.Current.FinYear) + 1);
                break;

            default:
                break;
        }

        return strReturn;
    }

    #endregion Methods
}
