/*
 * Turns correction rows into anonymous parameter objects for a deduction record or a challan
 * record. Each builder reads column values from DataRows and tags them with the session's selected
 * branch and the page's form type and quarter. The section id comes from the TaxSections argument.
 * Correction_Type is upper-cased before it is compared with "UPDATE", so any casing of that word
 * counts as an update. Values are normalised on the way: dates equal to Common.DefaultDate become
 * nullableField, other dates become day/month/year strings, and some zero or empty cells become
 * null.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using AjaxControlToolkit;
using System.Data.SqlClient;

using Jalsano.TDS.BusinessObjects;
using Jalsano.Framework;


public partial class Correction_Deduction : BasePage
{
    private sealed partial class CorrectionRecordBuilder
    {
        #region Deduction Insert

        /// <summary>
        /// Builds one deduction record from a pair of rows, where c.ded supplies the entered values
        /// and c.dedids supplies the identifiers and previously filed amounts. The result is an
        /// anonymous type, so callers can only reach its members by reflection, data binding or
        /// serialisation, and the member names are its contract.
        /// </summary>
        public object BuildDeductionRecord(DeductionRowPair<DataRow, DataRow> c, TaxSections taxes)
        {
            // Source of serial numbers, amounts, rates, dates, flags and deductee contact details.
            DataRow ded = c.ded;
            // Source of DEDUCTIONID, DEDUCTIONERETURNID and the LAST* amounts that record what was
            // filed before the correction.
            DataRow dedids = c.dedids;

            // A DEDUCTIONID or MATCHEDID of 0 becomes null, and missing LAST* amounts become 0.
            // Missing REMITTANCEID and COUNTRYID become -1, and a null ACKNO becomes an empty
            // string. For example, a null LASTSURCHARGE gives LastSurcharge 0, while 125.50 passes
            // through unchanged. IncomeTax is read as a non-nullable double and TDSRATEASPER as a
            // char, so those cells must hold values or the Field call throws. updateindicator is
            // CorrectionStatus.Update for an update and CorrectionStatus.Add otherwise.
            return new
            {
                branchId = SessionHelper.Current.SelectedBranchID,
                fvtype = (int)Context.Page._formType,
                QUARTER = (int)Context.Page._quarter,

                DeductionSerialNo = ded.Field<int?>("DeductionSerialNo"),

                DeductionId = Context.Correction_Type.ToUpper() == "UPDATE" ? dedids.Field<int?>("DEDUCTIONID") == 0 ? null : dedids.Field<int?>("DEDUCTIONID") : dedids.Field<int?>("DEDUCTIONID") == 0 ? null : dedids.Field<int?>("DEDUCTIONID"),

                DeducteeSerialNo = ded.Field<int?>("DeducteeSerialNo"),

                ChallanSerialNo = ded.Field<int?>("ChallanSerialNo"),

                DeductionerReturnId = dedids.Field<int?>("DEDUCTIONERETURNID"),

                sectionid = taxes.SectionId,
                deducteecode = "",
                paymentmade = Common.ConvertToDecimal(ded.Field<double?>("PaymentMade")),
                paymentdate = Common.ConvertToDateTime(ded.Field<DateTime?>("PaymentDate")) == Common.DefaultDate ? nullableField : Common.ConvertToDateTime(ded.Field<DateTime?>("PaymentDate")).ToString("dd/MM/yyyy"),
                incometaxrate = Common.ConvertToDecimal(ded.Field<double?>("IncomeTaxRate")),
                incometax = Common.ConvertToDecimal(ded.Field<double>("IncomeTax")),

                LastIncomeTax = Context.Correction_Type.ToUpper() == "UPDATE" ? !dedids.Field<decimal?>("LASTINCOMETAX").HasValue ? 0 : dedids.Field<decimal?>("LASTINCOMETAX") : !dedids.Field<decimal?>("LASTINCOMETAX").HasValue ? 0 : dedids.Field<decimal?>("LASTINCOMETAX"),

                surchargerate = Common.ConvertToDecimal(ded.Field<double?>("SurchargeRate")),
                surcharge = Common.ConvertToDecimal(ded.Field<double?>("Surcharge")),

                LastSurcharge = Context.Correction_Type.ToUpper() == "UPDATE" ? !dedids.Field<decimal?>("LASTSURCHARGE").HasValue ? 0 : dedids.Field<decimal?>("LASTSURCHARGE") : !dedids.Field<decimal?>("LASTSURCHARGE").HasValue ? 0 : dedids.Field<decimal?>("LASTSURCHARGE"),

                educationcessrate = Common.ConvertToDecimal(ded.Field<double?>("EducationCessRate")),
                educationcess = Common.ConvertToDecimal(ded.Field<double?>("EducationCess")),

                LastEducationCess = Context.Correction_Type.ToUpper() == "UPDATE" ? !dedids.Field<decimal?>("LASTEDUCATIONCESS").HasValue ? 0 : dedids.Field<decimal?>("LASTEDUCATIONCESS") : !dedids.Field<decimal?>("LASTEDUCATIONCESS").HasValue ? 0 : dedids.Field<decimal?>("LASTEDUCATIONCESS"),

                RATEOFTAXDEDUCTION = 1,

                taxdeductedrate = Common.ConvertToDecimal(ded.Field<double?>("TaxDeductedRate")),
                taxdeducted = Common.ConvertToDecimal(ded.Field<double?>("TaxDeducted")),

                LastTotalDeducted = Context.Correction_Type.ToUpper() == "UPDATE" ? !dedids.Field<decimal?>("LASTTOTALDEDUCTED").HasValue ? 0 : dedids.Field<decimal?>("LASTTOTALDEDUCTED") : !dedids.Field<decimal?>("LASTTOTALDEDUCTED").HasValue ? 0 : dedids.Field<decimal?>("LASTTOTALDEDUCTED"),

                deducteddate = Common.ConvertToDateTime(ded.Field<DateTime?>("DeductedDate")) == Common.DefaultDate ? nullableField : Common.ConvertToDateTime(ded.Field<DateTime?>("DeductedDate")).ToString("dd/MM/yyyy"),
                bookentry = ded.Field<bool?>("BOOKENTRY"),
                nondeductionreason = ded.Field<int?>("NonDeductionReason"),
                grossingup = ded.Field<bool?>("GROSSINGUP"),
                mode = "",
                auditstatus = 0,
                updateindicator = Context.Correction_Type.ToUpper() == "UPDATE" ? (int)CorrectionStatus.Update : (int)CorrectionStatus.Add,

                certificatenumber = nullableField,

                MatchedId = Context.Correction_Type.ToUpper() == "UPDATE" ? ded.Field<int?>("MATCHEDID") == 0 ? null : ded.Field<int?>("MATCHEDID") : ded.Field<int?>("MATCHEDID") == 0 ? null : ded.Field<int?>("MATCHEDID"),
                printcertno = ded.Field<string>("PrintCertNo"),
                lowertax = ded.Field<char>("TDSRATEASPER"),
                acknowledgementnumber = ded.Field<string>("ACKNO") == null ? string.Empty : ded.Field<string>("ACKNO"),

                REMITTANCEID = !ded.Field<int?>("REMITTANCEID").HasValue ? -1 : ded.Field<int?>("REMITTANCEID"),
                CountryID = !ded.Field<int?>("COUNTRYID").HasValue ? -1 : ded.Field<int?>("COUNTRYID"),
                Email = ded.Field<string>("EMAILDED"),
                ContactNo = ded.Field<string>("CONTACTNODED"),
                Address = ded.Field<string>("ADDRESSDED"),
                IDENTNUM = ded.Field<string>("IDENTNUMDED")
            };
        }

        #endregion

        #region Challan Insert

        /// <summary>
        /// Builds one challan record, taking every column value from c.dedids and the section id
        /// from taxes. Here the original LAST* values (total, bank challan number, voucher number,
        /// bank id, paid date) are passed through as read, without defaulting nulls to 0.
        /// </summary>
        public object BuildChallanRecord(DeductionRowPair<ChallanSectionKey<int?, int>, DataRow> c, TaxSections taxes)
        {
            // Row holding the challan's ids, amounts, bank and cheque details, and the last-filed
            // values used for comparison.
            DataRow dedids = c.dedids;

            // updateIndicator is 2 for either correction type. UpdateIndicator, with a capital U,
            // is a separate member carrying the row's UPDATEINDICATOR, because anonymous-type
            // member names are case-sensitive. ExpectedDid is null for an update and taken from
            // EXPECTEDDID otherwise. ISCOMPANY false becomes null, so only true or null reaches
            // the record. Empty CHEQUEDRAWNON and TRANREFNO strings become null, and a
            // PENDINGAMOUNT of 0 becomes null. The four date columns use the same DefaultDate test
            // as the deduction dates, so an unset date yields nullableField rather than a
            // formatted default.
            return new
            {
                branchId = SessionHelper.Current.SelectedBranchID,
                fvtype = (int)Context.Page._formType,
                QUARTER = (int)Context.Page._quarter,
                challanSerialNo = dedids.Field<int?>("CHALLANSERIALNO"),

                challanid = dedids.Field<int?>("CHALLANID"),

                sectionid = taxes.SectionId,
                incometax = dedids.Field<decimal?>("INCOMETAX"),
                surcharge = dedids.Field<decimal?>("SURCHARGE"),
                educationcess = dedids.Field<decimal?>("EDUCATIONCESS"),
                interest = dedids.Field<decimal?>("INTEREST"),
                penalty = dedids.Field<decimal?>("PENALTY"),
                others = dedids.Field<decimal?>("OTHERS"),
                challantotal = dedids.Field<decimal?>("CHALLANTOTAL"),
                Lastchallantotal = dedids.Field<decimal?>("LASTCHALLANTOTAL"),
                challanreturnid = dedids.Field<int?>("CHALLANERETURNID"),
                LinkDedCount = dedids.Field<int?>("LINKDEDCOUNT"),
                isnilchallan = dedids.Field<string>("ISNILCHALLAN"),
                isupdatechallan = dedids.Field<byte?>("ISUPDATECHALLAN"),
                modeofpayment = dedids.Field<byte?>("MODEOFPAYMENT"),
                bankchallanno = dedids.Field<string>("BANKCHALLANNO"),
                LastbankChallanNo = dedids.Field<string>("LASTBANKCHALLANNO"),
                tranvoucherno = dedids.Field<string>("TRNVOUCHERNO"),
                LasttranVoucherno = dedids.Field<string>("LASTTRNVOUCHERNO"),
                bankid = dedids.Field<int?>("BANKID"),
                Lastbankid = dedids.Field<int?>("LASTBANKID"),
                challanpaiddate = Common.ConvertToDateTime(dedids.Field<DateTime?>("CHALLANPAIDDATE")) == Common.DefaultDate ? nullableField : Common.ConvertToDateTime(dedids.Field<DateTime?>("CHALLANPAIDDATE")).ToString("dd/MM/yyyy"),
                Lastchallanpaiddate = Common.ConvertToDateTime(dedids.Field<DateTime?>("LASTCHALLANPAIDDATE")) == Common.DefaultDate ? nullableField : Common.ConvertToDateTime(dedids.Field<DateTime?>("LASTCHALLANPAIDDATE")).ToString("dd/MM/yyyy"),
                dateofdebit = Common.ConvertToDateTime(dedids.Field<DateTime?>("DATEOFDEBIT")) == Common.DefaultDate ? nullableField : Common.ConvertToDateTime(dedids.Field<DateTime?>("DATEOFDEBIT")).ToString("dd/MM/yyyy"),
                iscompany = Context.Correction_Type.ToUpper() == "UPDATE" ? dedids.Field<Nullable<bool>>("ISCOMPANY") == false ? null : dedids.Field<Nullable<bool>>("ISCOMPANY") : dedids.Field<Nullable<bool>>("ISCOMPANY") == false ? null : dedids.Field<Nullable<bool>>("ISCOMPANY"),
                chequeno = dedids.Field<string>("CHEQUENO"),
                chequedate = Common.ConvertToDateTime(dedids.Field<DateTime?>("CHEQUEDATE")) == Common.DefaultDate ? nullableField : Common.ConvertToDateTime(dedids.Field<DateTime?>("CHEQUEDATE")).ToString("dd/MM/yyyy"),
                chequedrawnon = Context.Correction_Type.ToUpper() == "UPDATE" ? dedids.Field<string>("CHEQUEDRAWNON") == "" ? null : dedids.Field<string>("CHEQUEDRAWNON") : dedids.Field<string>("CHEQUEDRAWNON") == "" ? null : dedids.Field<string>("CHEQUEDRAWNON"),
                tranrefno = Context.Correction_Type.ToUpper() == "UPDATE" ? dedids.Field<string>("TRANREFNO") == "" ? null : dedids.Field<string>("TRANREFNO") : dedids.Field<string>("TRANREFNO") == "" ? null : dedids.Field<string>("TRANREFNO"),
                tVReceiptNumber = dedids.Field<string>("TVRECEIPTNUMBER"),
                updateIndicator = Context.Correction_Type.ToUpper() == "UPDATE" ? 2 : 2,
                MatchedId = dedids.Field<int?>("MATCHEDID"),
                ExpectedDid = Context.Correction_Type.ToUpper() == "UPDATE" ? null : dedids.Field<int?>("EXPECTEDDID"),
                ChallanEditMode = dedids.Field<string>("CHALLANEDITMODE"),
                pendingamount = Context.Correction_Type.ToUpper() == "UPDATE" ? dedids.Field<Nullable<decimal>>("PENDINGAMOUNT") == 0 ? null : dedids.Field<Nullable<decimal>>("PENDINGAMOUNT") : dedids.Field<Nullable<decimal>>("PENDINGAMOUNT") == 0 ? null : dedids.Field<Nullable<decimal>>("PENDINGAMOUNT"),

                fee = dedids.Field<Nullable<decimal>>("FEE"),

                minorhead = dedids.Field<int?>("MINORHEAD"),
                UpdateIndicator = dedids.Field<int?>("UPDATEINDICATOR"),
                IsOnlineChallan = dedids.Field<Nullable<bool>>("ISONLINECHALLAN")
            };
        }

        #endregion
    }
}
