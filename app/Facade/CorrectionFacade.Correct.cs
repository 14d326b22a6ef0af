/*
 * Builds the PostgreSQL that lists, reads, saves and removes the corrections of a filed statement,
 * keyed by branch, form and quarter. The row sources (saved corrections, filed rows, excluded
 * regular rows) all yield the same columns in the same order, so Detailed can name them by
 * position and join the section, challan and deductee details; ToDeductee then maps each row to an
 * eReturnDeductee. A saved correction in correction_deduction stands in for the filed or pending
 * row with the same deduction serial number, which NotCorrected enforces in each union. Saving and
 * removing check a challan's tax deducted against its deposit inside the same SQL statement and
 * return -2 when the change is refused.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;
using Npgsql;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>Correct, save and remove deductions.</summary>
    public partial class CorrectionFacade
    {
        /// <summary>The values that correction_deduction, filed_deduction and deduction hold under the same names.</summary>
        private static readonly string[] DeductionValues =
        {
            "amt_cash_drawn", "payment_made", "payment_date", "income_tax_rate", "income_tax", "surcharge_rate", "surcharge",
            "education_cess_rate", "education_cess", "tax_rate", "total_deducted", "deducted_date", "is_tax_info_editable",
            "non_ded_reason", "is_book_entry", "is_grossing_up", "cert_no", "tds_rate_as_per", "ack_no", "remittance_id",
            "country_id", "email_ded", "contact_no_ded", "address_ded", "ident_num_ded", "remarks1", "remarks3"
        };

        /// <summary>
        /// The order of DeductionValues is load-bearing. Detailed names the source columns by
        /// position, and the INSERT in SaveCorrDeductionDetail lists the columns and their
        /// parameters in this same order, so one entry added here must fit every source query and
        /// the values dictionary.
        /// </summary>
        private static string Values
        {
            get { return string.Join(", ", DeductionValues); }
        }

        /// <summary>The saved corrections of the statement (@branchId, @formId, @quarter), with their status.</summary>
        private static string CorrectionRows
        {
            get
            {
                // The first eleven columns keep the order that Detailed's alias list expects; the
                // saved name and PAN come from the correction itself and not from the deductee
                // table.
                return @"SELECT cd.correction_status, cd.deduction_serial_no, cd.deductee_serial_no, cd.deductee_name AS name,
                                cd.deductee_pan AS pan, cd.filed_deduction_id, cd.deduction_id, cd.section_id, cd.challan_serial_no,
                                cd.utn, cd.is_pan_validated_by_itd, " + Values + @"
                           FROM correction_deduction cd
                          WHERE cd.branch_id = @branchId AND cd.form_id = @formId AND cd.quarter = @quarter";
            }
        }

        /// <summary>The filed deductions of the statement, as filed, under the status that the SQL expression gives.</summary>
        private static string FiledRows(string status)
        {
            // The status expression fills the first column; callers pass a constant ("0", "5") or
            // a CASE over the pending lists. Callers append further AND conditions, so the text
            // ends inside the WHERE clause.
            return @"SELECT " + status + @", fd.deduction_serial_no, fd.deductee_serial_no, d.name, d.pan, fd.filed_deduction_id,
                            fd.deduction_id, fd.section_id, fd.challan_serial_no, fd.utn, fd.is_pan_validated_by_itd, " + Values + @"
                       FROM filed_deduction fd
                       JOIN deductee d ON d.branch_id = fd.branch_id AND d.deductee_serial_no = fd.deductee_serial_no
                      WHERE fd.branch_id = @branchId AND fd.form_id = @formId AND fd.quarter = @quarter";
        }

        /// <summary>The deductions of the branch's regular data that the filed statement left out (excluded), as Add.</summary>
        private static string ExcludedRows
        {
            get
            {
                // Status 5 is the Add status. A regular deduction has no filed row, so the filed
                // id is a typed NULL and utn and the PAN check are '' and false; the NOT EXISTS
                // keeps only deductions that the filed statement did not take in.
                return @"SELECT 5, dd.deduction_serial_no, dd.deductee_serial_no, d.name, d.pan, NULL::integer, dd.deduction_id,
                                dd.section_id, dd.challan_serial_no, '', false, " + Values + @"
                           FROM deduction dd
                           JOIN deductee d ON d.branch_id = dd.branch_id AND d.deductee_serial_no = dd.deductee_serial_no
                          WHERE dd.branch_id = @branchId AND dd.form_id = @formId AND dd.quarter = @quarter
                            AND NOT EXISTS (SELECT 1 FROM filed_deduction f WHERE f.deduction_id = dd.deduction_id)";
            }
        }

        /// <summary>No saved correction holds the serial number of the row alias.</summary>
        private static string NotCorrected(string alias)
        {
            // Appended to a source's WHERE clause so that a pending or filed row gives way to a
            // saved correction with the same serial number, and no serial number shows up twice in
            // a union.
            return " AND NOT EXISTS (SELECT 1 FROM correction_deduction c WHERE c.branch_id = @branchId AND c.form_id = @formId"
                + " AND c.quarter = @quarter AND c.deduction_serial_no = " + alias + ".deduction_serial_no)";
        }

        /// <summary>
        /// The rows of the source (r) with what the page reads beside them: the section's name, the challan's
        /// total and section, the filed deduction's challan, the deductee's gender and senior-citizen mark.
        /// </summary>
        private static string Detailed(string source)
        {
            // The alias list renames the source's columns by position, whatever names the source
            // gave them. The inner join on tax_section drops any row whose section is not defined
            // for the form, while the challan, filed-row and deductee joins are outer joins, so
            // missing values come back as NULL (ToDeductee reads them as 0).
            return @"SELECT r.*, ts.section_name, fc.challan_total, fc.section_id AS challan_section_id,
                            filed.challan_serial_no AS ereturn_challan_no, d.senior_citizen, d.gender
                       FROM (" + source + @") r (correction_status, deduction_serial_no, deductee_serial_no, name, pan,
                             filed_deduction_id, deduction_id, section_id, challan_serial_no, utn, is_pan_validated_by_itd, " + Values + @")
                       JOIN tax_section ts ON ts.form_id = @formId AND ts.section_id = r.section_id
                       LEFT JOIN filed_challan fc ON fc.branch_id = @branchId AND fc.form_id = @formId AND fc.quarter = @quarter
                                                 AND fc.challan_serial_no = r.challan_serial_no
                       LEFT JOIN filed_deduction filed ON filed.filed_deduction_id = r.filed_deduction_id
                       LEFT JOIN deductee d ON d.branch_id = @branchId AND d.deductee_serial_no = r.deductee_serial_no";
        }

        /// <summary>
        /// The tax deducted that stands on challan {challan} in the statement as corrected (saved corrections in place
        /// of what was filed, deleted ones left out), apart from the deduction @serial.
        /// </summary>
        private static string TaxLinked(string challan)
        {
            // Sums the corrected statement: saved corrections other than deletes (status 4), plus
            // filed rows that have no saved correction. Leaving out @serial lets the caller add
            // the deduction's own amount once. Example: 700 already on the challan from other
            // deductions and a new total of 250 gives 950.
            return @"(SELECT COALESCE(SUM(e.total_deducted), 0)
                        FROM (SELECT c.deduction_serial_no, c.challan_serial_no, c.total_deducted
                                FROM correction_deduction c
                               WHERE c.branch_id = @branchId AND c.form_id = @formId AND c.quarter = @quarter AND c.correction_status <> 4
                              UNION ALL
                              SELECT f.deduction_serial_no, f.challan_serial_no, f.total_deducted
                                FROM filed_deduction f
                               WHERE f.branch_id = @branchId AND f.form_id = @formId AND f.quarter = @quarter" + NotCorrected("f") + @") e
                       WHERE e.challan_serial_no = " + challan + @" AND e.deduction_serial_no <> @serial)";
        }

        /// <summary>The amount deposited on challan {challan} of the filed statement (0 for none).</summary>
        private static string Deposited(string challan)
        {
            // SUM over the matching challans turns "no such challan" into 0, so any tax at all on
            // an unknown challan fails the check.
            return @"(SELECT COALESCE(SUM(challan_total), 0) FROM filed_challan
                       WHERE branch_id = @branchId AND form_id = @formId AND quarter = @quarter AND challan_serial_no = " + challan + ")";
        }

        /// <summary>The serial numbers of a hidden list ("3,7,12").</summary>
        private static int[] Serials(string list)
        {
            // Splits on commas and trims each entry; only numbers above 0 are kept. For example,
            // "3, 7,12" gives [3, 7, 12], and null gives an empty array, which matches nothing in
            // "= ANY".
            return (list ?? string.Empty).Split(',').Select(item => Common.ConvertToInt(item.Trim())).Where(item => item > 0).ToArray();
        }

        private static object DateOrNull(DateTime date)
        {
            // Common.DefaultDate is the "no date" value. Turning it into null lets the date
            // filters of UpdatedDeductions skip the bound, and lets SaveCorrDeductionDetail store
            // NULL.
            return date == Common.DefaultDate ? (object)null : date;
        }

        private static eReturnDeductee ToDeductee(DataRow row, int branchId, int formType, int quarter)
        {
            // NULL numbers read as 0 and NULL dates as Common.DefaultDate. The string and bool
            // columns are cast directly, so every source must give them non-NULL values, as
            // ExcludedRows does with its literals.
            Func<string, int> number = name => row[name] == DBNull.Value ? 0 : Convert.ToInt32(row[name]);
            Func<string, double> amount = name => row[name] == DBNull.Value ? 0 : Convert.ToDouble(row[name]);
            Func<string, DateTime> date = name => row[name] == DBNull.Value ? Common.DefaultDate : (DateTime)row[name];
            // Only the first character of tds_rate_as_per is kept; an empty value becomes a space,
            // which matches the single space that SaveCorrDeductionDetail stores for an unset
            // char.
            string rateAsPer = (string)row["tds_rate_as_per"];
            return new eReturnDeductee
            {
                BranchId = branchId,
                FormType = (FormType)formType,
                Quarter = (Quarter)quarter,
                CorrectionStatus = (CorrectionStatus)number("correction_status"),
                DeductionSerialNo = number("deduction_serial_no"),
                DeducteeSerialNo = number("deductee_serial_no"),
                DeducteeName = (string)row["name"],
                DeducteePAN = (string)row["pan"],
                EReturnID = number("filed_deduction_id"),
                DeductionID = number("deduction_id"),
                SectionID = number("section_id"),
                SectionName = (string)row["section_name"],
                ChallanSerialNo = number("challan_serial_no"),
                ChallanTotal = amount("challan_total"),
                ChallanSectionID = number("challan_section_id"),
                EreturnChallanNo = number("ereturn_challan_no"),
                AmtCashDrawn = amount("amt_cash_drawn"),
                PaymentMade = amount("payment_made"),
                PaymentDate = date("payment_date"),
                IncomeTaxRate = amount("income_tax_rate"),
                IncomeTax = amount("income_tax"),
                SurchargeRate = amount("surcharge_rate"),
                Surcharge = amount("surcharge"),
                EducationCessRate = amount("education_cess_rate"),
                EducationCess = amount("education_cess"),
                TaxDeductedRate = amount("tax_rate"),
                TaxDeducted = amount("total_deducted"),
                DeductedDate = date("deducted_date"),
                TaxDeductedDate = date("deducted_date"),
                IsTaxInfoEditable = (bool)row["is_tax_info_editable"],
                NonDeductionReason = number("non_ded_reason"),
                BookEntry = (bool)row["is_book_entry"],
                GrossingUp = (bool)row["is_grossing_up"],
                GrossingUpIndicator = row["is_grossing_up"].ToString(),
                CertNo = (string)row["cert_no"],
                TDSRateasPer = rateAsPer.Length > 0 ? rateAsPer[0] : ' ',
                AckNo = (string)row["ack_no"],
                RemittanceID = number("remittance_id"),
                CountryID = number("country_id"),
                emailDed = (string)row["email_ded"],
                contactNoDed = (string)row["contact_no_ded"],
                addressDed = (string)row["address_ded"],
                identNumDed = (string)row["ident_num_ded"],
                Remarks1 = (string)row["remarks1"],
                Remarks3 = (string)row["remarks3"],
                UTN = (string)row["utn"],
                IsPANValidatedByITD = (bool)row["is_pan_validated_by_itd"],
                SeniorCitizen = number("senior_citizen"),
                Gender = number("gender")
            };
        }

        private static eReturnDeductee FirstDeductee(string source, int branchId, int formType, int quarter, int deductionSerialNo)
        {
            // Adds @serial to the statement parameters; LIMIT 1 has no ORDER BY, so the sources
            // passed here are built to yield at most one row per serial number.
            DataTable rows = Db.Query(Detailed(source) + " LIMIT 1",
                Statement(branchId, formType, quarter, Db.Param("serial", deductionSerialNo)));
            // No matching row (or a row whose section is not defined, which Detailed's inner join
            // drops) gives null.
            return rows.Rows.Count == 0 ? null : ToDeductee(rows.Rows[0], branchId, formType, quarter);
        }

        /// <summary>
        /// The corrections list: the saved corrections of the statement and the deductions pending in the page's
        /// lists (updates as Update, deletes as Delete, excluded and unlinked as Add; a saved correction stands in
        /// for a pending one), filtered by the search; an empty or zero bound, -1 for PAN and a reason of 0 or
        /// less filter nothing.
        /// </summary>
        private static string UpdatedDeductions(out List<NpgsqlParameter> parameters, int branchId, int formType, int quarter,
            string updateItems, string deleteItems, string excludedItems, string unlinkedDedItems,
            int deductionSerialNo, string name, int pan, string section, double amountFrom, double amountTo,
            DateTime paidDateFrom, DateTime paidDateTo, double taxDeductedFrom, double taxDeductedTo,
            DateTime taxDateFrom, DateTime taxDateTo, int nonDeductionReason)
        {
            // Every filter has a "no filter" value. Bounds of 0 or less, DefaultDate dates (null
            // via DateOrNull), an empty name, an empty section list, a PAN flag below 0 and a
            // reason of 0 or less all leave the rows unfiltered. Sections come from a comma list
            // such as "194C, 94C".
            parameters = Statement(branchId, formType, quarter,
                Db.Param("updates", Serials(updateItems)), Db.Param("deletes", Serials(deleteItems)),
                Db.Param("excluded", Serials(excludedItems)), Db.Param("unlinked", Serials(unlinkedDedItems)),
                Db.Param("serial", deductionSerialNo), Db.Param("name", (name ?? string.Empty).Trim()), Db.Param("pan", pan),
                Db.Param("sections", (section ?? string.Empty).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray()),
                Db.Param("amountFrom", amountFrom), Db.Param("amountTo", amountTo),
                Db.Param("paidFrom", DateOrNull(paidDateFrom)), Db.Param("paidTo", DateOrNull(paidDateTo)),
                Db.Param("taxFrom", taxDeductedFrom), Db.Param("taxTo", taxDeductedTo),
                Db.Param("taxDateFrom", DateOrNull(taxDateFrom)), Db.Param("taxDateTo", DateOrNull(taxDateTo)),
                Db.Param("reason", nonDeductionReason)).ToList();
            // Three sources in one union: saved corrections; filed rows pending in the lists,
            // where a serial in both updates and deletes takes Update (2) because the CASE tests
            // updates first, and one only in unlinked takes Add (5); and excluded regular rows as
            // Add. NotCorrected on the last two lets a saved correction win.
            string source = CorrectionRows
                + " UNION ALL " + FiledRows("CASE WHEN fd.deduction_serial_no = ANY(@updates) THEN 2 WHEN fd.deduction_serial_no = ANY(@deletes) THEN 4 ELSE 5 END")
                + " AND (fd.deduction_serial_no = ANY(@updates) OR fd.deduction_serial_no = ANY(@deletes) OR fd.deduction_serial_no = ANY(@unlinked))"
                + NotCorrected("fd")
                + " UNION ALL " + ExcludedRows + " AND dd.deduction_serial_no = ANY(@excluded)" + NotCorrected("dd");
            // The PAN flag 1 keeps PANs of five capitals, four digits and a capital; 0 keeps the
            // rest. The explicit casts type parameters whose value may be null or an empty array,
            // which PostgreSQL could not infer otherwise.
            return Detailed(source) + @"
                 WHERE (@serial <= 0 OR r.deduction_serial_no = @serial)
                   AND (@name = '' OR strpos(upper(r.name), upper(@name)) > 0)
                   AND (@pan < 0 OR (r.pan ~ '^[A-Z]{5}[0-9]{4}[A-Z]$') = (@pan = 1))
                   AND (cardinality(@sections::text[]) = 0 OR ts.section_name = ANY(@sections) OR ts.tax_name = ANY(@sections))
                   AND (@amountFrom <= 0 OR r.payment_made >= @amountFrom::numeric)
                   AND (@amountTo <= 0 OR r.payment_made <= @amountTo::numeric)
                   AND (@paidFrom::date IS NULL OR r.payment_date >= @paidFrom::date)
                   AND (@paidTo::date IS NULL OR r.payment_date <= @paidTo::date)
                   AND (@taxFrom <= 0 OR r.total_deducted >= @taxFrom::numeric)
                   AND (@taxTo <= 0 OR r.total_deducted <= @taxTo::numeric)
                   AND (@taxDateFrom::date IS NULL OR r.deducted_date >= @taxDateFrom::date)
                   AND (@taxDateTo::date IS NULL OR r.deducted_date <= @taxDateTo::date)
                   AND (@reason <= 0 OR r.non_ded_reason = @reason)";
        }

        /// <summary>One page (pages counted from 1) of the corrections list, by deduction serial number.</summary>
        public List<eReturnDeductee> GetUpdatedDeductionDetails(int pageIndex, int pageSize, int branchId, int formType, int quarter,
            string updateItems, string deleteItems, string excludedItems, string unlinkedDedItems,
            int deductionSerialNo, string name, int pan, string section, double amountFrom, double amountTo,
            DateTime paidDateFrom, DateTime paidDateTo, double taxDeductedFrom, double taxDeductedTo,
            DateTime taxDateFrom, DateTime taxDateTo, int nonDeductionReason)
        {
            List<NpgsqlParameter> parameters;
            string sql = UpdatedDeductions(out parameters, branchId, formType, quarter, updateItems, deleteItems, excludedItems, unlinkedDedItems,
                deductionSerialNo, name, pan, section, amountFrom, amountTo, paidDateFrom, paidDateTo, taxDeductedFrom, taxDeductedTo,
                taxDateFrom, taxDateTo, nonDeductionReason);
            // The pagers can ask for page 0, so the skip is clamped at 0. For example, page 3 of
            // 20 skips 40 rows, and pages 0 and 1 both skip none.
            parameters.Add(Db.Param("pageSize", pageSize));
            parameters.Add(Db.Param("skip", Math.Max(pageIndex - 1, 0) * pageSize));
            DataTable rows = Db.Query(sql + " ORDER BY r.deduction_serial_no LIMIT @pageSize OFFSET @skip", parameters.ToArray());
            return rows.Rows.Cast<DataRow>().Select(row => ToDeductee(row, branchId, formType, quarter)).ToList();
        }

        /// <summary>The number of rows of the corrections list under the same search.</summary>
        public int GetUpdatedDedsCount(int branchId, int formType, int quarter,
            string updateItems, string deleteItems, string excludedItems, string unlinkedDedItems,
            int deductionSerialNo, string name, int pan, string section, double amountFrom, double amountTo,
            DateTime paidDateFrom, DateTime paidDateTo, double taxDeductedFrom, double taxDeductedTo,
            DateTime taxDateFrom, DateTime taxDateTo, int nonDeductionReason)
        {
            List<NpgsqlParameter> parameters;
            string sql = UpdatedDeductions(out parameters, branchId, formType, quarter, updateItems, deleteItems, excludedItems, unlinkedDedItems,
                deductionSerialNo, name, pan, section, amountFrom, amountTo, paidDateFrom, paidDateTo, taxDeductedFrom, taxDeductedTo,
                taxDateFrom, taxDateTo, nonDeductionReason);
            // Uses the same SQL and filters as GetUpdatedDeductionDetails, so the count matches
            // what the pages step through.
            return Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM (" + sql + ") listed", parameters.ToArray()));
        }

        /// <summary>A deduction of the statement: its saved correction, or else the filed deduction (status Normal); null when neither.</summary>
        public eReturnDeductee GetDeductionDetail(int branchId, int formType, int quarter, int deductionSerialNo)
        {
            // Saved correction first, then the filed row only when no correction is saved (status
            // 0), so at most one row comes back.
            return FirstDeductee(CorrectionRows + " AND cd.deduction_serial_no = @serial UNION ALL "
                + FiledRows("0") + " AND fd.deduction_serial_no = @serial" + NotCorrected("fd"),
                branchId, formType, quarter, deductionSerialNo);
        }

        /// <summary>An excluded deduction (regular data that the filed statement left out), as Add; null when none.</summary>
        public eReturnDeductee GetExcludedDeductionDetail(int branchId, int formType, int quarter, int deductionSerialNo)
        {
            return FirstDeductee(ExcludedRows + " AND dd.deduction_serial_no = @serial", branchId, formType, quarter, deductionSerialNo);
        }

        /// <summary>A filed deduction that no challan holds, as Add; null when none.</summary>
        public eReturnDeductee GetUnlinkedDeductions(int branchId, int formType, int quarter, int deductionSerialNo)
        {
            // Unlinked means a filed row with no challan serial number; it is offered as Add (5).
            return FirstDeductee(FiledRows("5") + " AND fd.deduction_serial_no = @serial AND fd.challan_serial_no IS NULL",
                branchId, formType, quarter, deductionSerialNo);
        }

        private static NonEmployee ToNonEmployee(DataTable rows)
        {
            if (rows.Rows.Count == 0)
            {
                return null;
            }
            // Only the first row is read; no row (unknown deductee or an employee) gives null.
            return new NonEmployee { IsTransporter = (bool)rows.Rows[0]["is_transporter"], PANReference = (string)rows.Rows[0]["pan"] };
        }

        /// <summary>The non-employee deductee of the branch: whether a transporter, and its PAN (PANReference).</summary>
        public NonEmployee GetExcludedNonEmployeeDetail(int branchId, int deducteeSerialNo)
        {
            return ToNonEmployee(Db.Query(
                @"SELECT is_transporter, pan FROM deductee
                   WHERE branch_id = @branchId AND deductee_serial_no = @deducteeSerialNo AND NOT is_employee",
                Db.Param("branchId", branchId), Db.Param("deducteeSerialNo", deducteeSerialNo)));
        }

        /// <summary>
        /// The non-employee deductee of the statement: whether a transporter, and the PAN it has in the correction
        /// (that of its latest saved correction, a PAN update among them), else its own.
        /// </summary>
        public NonEmployee GetCorrNonEmployeeDetail(int branchId, int formType, int quarter, int deducteeSerialNo)
        {
            // NULLIF turns a correction saved with an empty PAN into NULL, so COALESCE falls back
            // to the deductee's own PAN. The newest correction by saved_at wins.
            return ToNonEmployee(Db.Query(
                @"SELECT d.is_transporter,
                         COALESCE((SELECT NULLIF(cd.deductee_pan, '') FROM correction_deduction cd
                                    WHERE cd.branch_id = @branchId AND cd.form_id = @formId AND cd.quarter = @quarter
                                      AND cd.deductee_serial_no = d.deductee_serial_no
                                    ORDER BY cd.saved_at DESC LIMIT 1), d.pan) AS pan
                    FROM deductee d
                   WHERE d.branch_id = @branchId AND d.deductee_serial_no = @deducteeSerialNo AND NOT d.is_employee",
                Statement(branchId, formType, quarter, Db.Param("deducteeSerialNo", deducteeSerialNo))));
        }

        /// <summary>
        /// The code of the branch under which the challan of the filed deduction (eReturnId), or else the challan
        /// eReturnChallanNo, was deposited; "" for this branch or no challan.
        /// </summary>
        public string GetRTBranchCodeForCorrection(int branchId, int formType, int quarter, int eReturnId, int eReturnChallanNo)
        {
            // The challan comes from the filed deduction when eReturnId finds one with a challan;
            // otherwise eReturnChallanNo is used. No filed challan row gives a null scalar.
            object code = Db.Scalar(
                @"SELECT fc.rt_branch_code FROM filed_challan fc
                   WHERE fc.branch_id = @branchId AND fc.form_id = @formId AND fc.quarter = @quarter
                     AND fc.challan_serial_no = COALESCE((SELECT challan_serial_no FROM filed_deduction
                                                           WHERE filed_deduction_id = @eReturnId AND branch_id = @branchId), @challanNo)",
                Statement(branchId, formType, quarter, Db.Param("eReturnId", eReturnId), Db.Param("challanNo", eReturnChallanNo)));
            return code == null ? string.Empty : (string)code;
        }

        /// <summary>
        /// Saves the correction of a deduction under its status (a new deduction, serial number 0 or less, gets the
        /// next serial number of the statement); a correction saved before for that serial number is replaced.
        /// 1 when saved; -2, with nothing saved, when the tax deducted on its challan would exceed the amount
        /// deposited on it (a Delete takes tax off the challan, so it is always saved).
        /// </summary>
        public int SaveCorrDeductionDetail(eReturnDeductee deduction)
        {
            // A bulk update (BulkUpdateIncomeTax .. BulkUpdateTaxDeducted) is stored as an update of the deduction.
            int branchId = deduction.BranchId, formType = (int)deduction.FormType, quarter = (int)deduction.Quarter;
            // Serial numbers share one sequence across filed, corrected and regular deductions of
            // the statement, so a new one is one above the highest of all three: highest 41 gives
            // 42, and an empty statement gives 1.
            int serial = deduction.DeductionSerialNo;
            if (serial <= 0)
            {
                serial = Convert.ToInt32(Db.Scalar(
                    @"SELECT COALESCE(MAX(deduction_serial_no), 0) + 1
                        FROM (SELECT deduction_serial_no FROM filed_deduction WHERE branch_id = @branchId AND form_id = @formId AND quarter = @quarter
                              UNION ALL
                              SELECT deduction_serial_no FROM correction_deduction WHERE branch_id = @branchId AND form_id = @formId AND quarter = @quarter
                              UNION ALL
                              SELECT deduction_serial_no FROM deduction WHERE branch_id = @branchId AND form_id = @formId AND quarter = @quarter) serials",
                    Statement(branchId, formType, quarter)));
            }
            // The keys must cover every entry of DeductionValues, because the parameters are
            // looked up by those names. Unset values become NULL: DefaultDate dates, and
            // remittance and country ids of 0 or less.
            var values = new Dictionary<string, object>
            {
                { "amt_cash_drawn", deduction.AmtCashDrawn }, { "payment_made", deduction.PaymentMade },
                { "payment_date", DateOrNull(deduction.PaymentDate) }, { "income_tax_rate", deduction.IncomeTaxRate },
                { "income_tax", deduction.IncomeTax }, { "surcharge_rate", deduction.SurchargeRate }, { "surcharge", deduction.Surcharge },
                { "education_cess_rate", deduction.EducationCessRate }, { "education_cess", deduction.EducationCess },
                { "tax_rate", deduction.TaxDeductedRate }, { "total_deducted", deduction.TaxDeducted },
                { "deducted_date", DateOrNull(deduction.DeductedDate) }, { "is_tax_info_editable", deduction.IsTaxInfoEditable },
                { "non_ded_reason", deduction.NonDeductionReason }, { "is_book_entry", deduction.BookEntry },
                { "is_grossing_up", deduction.GrossingUp }, { "cert_no", deduction.CertNo ?? string.Empty },
                { "tds_rate_as_per", deduction.TDSRateasPer == '\0' ? " " : deduction.TDSRateasPer.ToString() },
                { "ack_no", deduction.AckNo ?? string.Empty },
                { "remittance_id", deduction.RemittanceID > 0 ? (object)deduction.RemittanceID : null },
                { "country_id", deduction.CountryID > 0 ? (object)deduction.CountryID : null },
                { "email_ded", deduction.emailDed ?? string.Empty }, { "contact_no_ded", deduction.contactNoDed ?? string.Empty },
                { "address_ded", deduction.addressDed ?? string.Empty }, { "ident_num_ded", deduction.identNumDed ?? string.Empty },
                { "remarks1", deduction.Remarks1 ?? string.Empty }, { "remarks3", deduction.Remarks3 ?? string.Empty }
            };
            // Any status at or above BulkUpdateIncomeTax is stored as Update. The challan is NULL
            // when it is 0 or less, which skips the deposit check in the WHERE clause below.
            var parameters = Statement(branchId, formType, quarter,
                Db.Param("serial", serial), Db.Param("status", (int)(deduction.CorrectionStatus >= CorrectionStatus.BulkUpdateIncomeTax ? CorrectionStatus.Update : deduction.CorrectionStatus)),
                Db.Param("deducteeSerialNo", Math.Max(deduction.DeducteeSerialNo, 0)), Db.Param("name", deduction.DeducteeName ?? string.Empty),
                Db.Param("pan", deduction.DeducteePAN ?? string.Empty), Db.Param("sectionId", deduction.SectionID),
                Db.Param("challan", deduction.ChallanSerialNo > 0 ? (object)deduction.ChallanSerialNo : null),
                Db.Param("utn", deduction.UTN ?? string.Empty), Db.Param("validated", deduction.IsPANValidatedByITD),
                Db.Param("mode", deduction.Mode ?? string.Empty), Db.Param("financialYear", deduction.FinancialYear))
                .Concat(DeductionValues.Select(column => Db.Param(column, values[column]))).ToArray();
            // A closing fragment reused to look up the filed row of the same serial number; its
            // trailing parenthesis closes each subquery it is appended to.
            const string Filed = " FROM filed_deduction WHERE branch_id = @branchId AND form_id = @formId AND quarter = @quarter AND deduction_serial_no = @serial)";
            // INSERT ... SELECT with a WHERE lets the deposit check gate the write. When the check
            // fails the SELECT yields no row and nothing is written, so the count is 0. Parameters
            // whose names end in _date or _id are cast so that NULLs get a column type. On a
            // serial number already saved, the row is overwritten and saved_at is stamped.
            int saved = Db.Execute(
                @"INSERT INTO correction_deduction (branch_id, form_id, quarter, deduction_serial_no, correction_status, filed_deduction_id,
                          deduction_id, deductee_serial_no, deductee_name, deductee_pan, section_id, challan_serial_no, utn,
                          is_pan_validated_by_itd, mode, financial_year, " + Values + @")
                  SELECT @branchId, @formId, @quarter, @serial, @status, (SELECT filed_deduction_id" + Filed + @",
                         COALESCE((SELECT deduction_id" + Filed + @", (SELECT deduction_id FROM deduction WHERE branch_id = @branchId
                                   AND form_id = @formId AND quarter = @quarter AND deduction_serial_no = @serial)),
                         @deducteeSerialNo, @name, @pan, @sectionId, @challan::integer, @utn, @validated, @mode, @financialYear, "
                       + string.Join(", ", DeductionValues.Select(column => "@" + column
                            + (column.EndsWith("_date") ? "::date" : column.EndsWith("_id") ? "::integer" : string.Empty))) + @"
                   WHERE @status = 4 OR @challan::integer IS NULL
                      OR " + TaxLinked("@challan::integer") + " + @total_deducted::numeric <= " + Deposited("@challan::integer") + @"
                  ON CONFLICT (branch_id, form_id, quarter, deduction_serial_no) DO UPDATE SET "
                + string.Join(", ", new[] { "correction_status", "filed_deduction_id", "deduction_id", "deductee_serial_no", "deductee_name", "deductee_pan",
                      "section_id", "challan_serial_no", "utn", "is_pan_validated_by_itd", "mode", "financial_year" }.Concat(DeductionValues)
                      .Select(column => column + " = EXCLUDED." + column)) + ", saved_at = now()",
                parameters);
            // One affected row covers both insert and replace; 0 only arises from the failed
            // deposit check (-2).
            return saved == 1 ? 1 : -2;
        }

        /// <summary>
        /// Deletes the saved correction of the deduction when it holds that status, so the deduction stands as filed:
        /// 1 when deleted; -2, with nothing deleted, when the filed deduction back on its challan would make the tax
        /// deducted there exceed the amount deposited; 0 when no such correction is saved. (The correction's own
        /// challan, challanSerialNo, can only lose tax by this.)
        /// </summary>
        public int RemoveCorrDeductionDetail(int branchId, int formType, int quarter, int deductionSerialNo, int challanSerialNo, int correctionStatus)
        {
            // A new parameter array is built for each of the two commands below, so neither shares
            // parameter objects with the other.
            Func<NpgsqlParameter[]> parameters = () => Statement(branchId, formType, quarter,
                Db.Param("serial", deductionSerialNo), Db.Param("status", correctionStatus));
            const string Correction = @"correction_deduction cd WHERE cd.branch_id = @branchId AND cd.form_id = @formId AND cd.quarter = @quarter
                                          AND cd.deduction_serial_no = @serial AND cd.correction_status = @status";
            // The correction is deleted only when its status matches and its filed row, back on
            // its filed challan, keeps that challan within its deposit. TaxLinked leaves out
            // @serial, so the correction being removed no longer counts. Example: 900 deposited,
            // 600 from others, filed amount 400 gives 1000, so nothing is deleted.
            int removed = Db.Execute(
                "DELETE FROM " + Correction + @"
                    AND NOT EXISTS (SELECT 1 FROM filed_deduction fd
                                     WHERE fd.branch_id = @branchId AND fd.form_id = @formId AND fd.quarter = @quarter
                                       AND fd.deduction_serial_no = @serial AND fd.challan_serial_no IS NOT NULL
                                       AND " + TaxLinked("fd.challan_serial_no") + " + fd.total_deducted > " + Deposited("fd.challan_serial_no") + ")",
                parameters());
            if (removed == 1)
            {
                return 1;
            }
            // Tells a refused delete (the correction is still there: -2) apart from a correction
            // that never existed under that status (0).
            return (bool)Db.Scalar("SELECT EXISTS (SELECT 1 FROM " + Correction + ")", parameters()) ? -2 : 0;
        }

        /// <summary>Records whether the correction statement (its revise number) is valid and final.</summary>
        public bool UpdateCorrectionDetails(CorrectionDetails details)
        {
            // The row is keyed by branch, form, quarter and revise number; a second call for the
            // same revise number overwrites both flags and stamps updated_at. True when one row
            // was written.
            return Db.Execute(
                @"INSERT INTO correction_statement (branch_id, form_id, quarter, revise_number, is_valid, is_final_update)
                  VALUES (@branchId, @formId, @quarter, @reviseNumber, @isValid, @isFinal)
                  ON CONFLICT (branch_id, form_id, quarter, revise_number)
                  DO UPDATE SET is_valid = EXCLUDED.is_valid, is_final_update = EXCLUDED.is_final_update, updated_at = now()",
                Statement(details.BranchID, details.FormID, details.Quarter, Db.Param("reviseNumber", details.ReviseNumber),
                    Db.Param("isValid", details.IsValidCorrEReturn), Db.Param("isFinal", details.IsFinalUpdate))) == 1;
        }
    }
}
