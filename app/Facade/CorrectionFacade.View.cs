using System;
using System.Collections.Generic;
using System.Data;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>View the existing deductions and mark them.</summary>
    public partial class CorrectionFacade
    {
        // The deductions (alias x) of one table, filed_deduction or deduction (the regular data), of the
        // statement, with their deductee (e) and section (s).
        private const string DeductionsOf =
            @" FROM {0} x
               JOIN deductee e ON e.branch_id = x.branch_id AND e.deductee_serial_no = x.deductee_serial_no
               JOIN tax_section s ON s.form_id = x.form_id AND s.section_id = x.section_id
              WHERE x.branch_id = @branchId AND x.form_id = @formId AND x.quarter = @quarter";

        // Section -1 = every section; the name is contained in the deductee's, in any case.
        private const string SectionAndName =
            @" AND (@sectionId = -1 OR x.section_id = @sectionId)
               AND strpos(lower(e.name), lower(@name)) > 0";

        // A deduction of the regular data that the filed statement left out and the correction has not added yet.
        private const string Excluded =
            @" AND NOT EXISTS (SELECT 1 FROM filed_deduction f WHERE f.deduction_id = x.deduction_id)
               AND NOT EXISTS (SELECT 1 FROM correction_deduction c WHERE c.deduction_id = x.deduction_id)";

        // Pages are numbered from 1; a page below 1 holds no row.
        private const string OnePage =
            @" ORDER BY x.deduction_serial_no
               LIMIT CASE WHEN @pageIndex < 1 THEN 0 ELSE @pageSize END OFFSET GREATEST(@pageIndex - 1, 0) * @pageSize";

        private const string DeductionColumns =
            @"SELECT x.deduction_serial_no, x.deductee_serial_no, e.name, e.pan, x.section_id, s.section_name,
                     x.challan_serial_no, x.payment_made, x.payment_date, x.income_tax_rate, x.income_tax,
                     x.surcharge_rate, x.surcharge, x.education_cess_rate, x.education_cess, x.tax_rate,
                     x.total_deducted, x.deducted_date, x.non_ded_reason, x.is_book_entry, x.is_grossing_up";

        /// <summary>
        /// One page of the branch's regular deductions of the statement, with the column names and types that
        /// LoadAllExistingDeductions reads (amounts decimal, dates DateTime, SERIALNO the challan's serial no,
        /// NONDEDREASON byte).
        /// </summary>
        public DataTable GetAllExistingDeductionsinCorr(int pageIndex, int pageSize, int branchId, int formType, int quarter)
        {
            DataTable rows = Db.Query(
                @"SELECT x.deduction_serial_no AS ""DEDUCTIONSERIALNO"", e.name AS ""NAME"", e.pan AS ""PAN"",
                         s.section_name AS ""SECTIONNAME"", x.payment_made AS ""PAYMENTMADE"", x.payment_date AS ""PAYMENTDATE"",
                         x.income_tax_rate AS ""INCOMETAXRATE"", x.income_tax AS ""INCOMETAX"",
                         x.surcharge_rate AS ""SURCHARGERATE"", x.surcharge AS ""SURCHARGE"",
                         x.education_cess_rate AS ""EDUCATIONCESSRATE"", x.education_cess AS ""EDUCATIONCESS"",
                         x.tax_rate AS ""TAXRATE"", x.total_deducted AS ""TOTALDEDUCTED"", x.deducted_date AS ""DEDUCTEDDATE"",
                         x.challan_serial_no AS ""SERIALNO"", x.non_ded_reason AS reason,
                         x.is_book_entry AS ""ISBOOKENTRY"", x.is_grossing_up AS ""ISGROSSINGUP"""
                + string.Format(DeductionsOf, "deduction") + OnePage,
                Statement(branchId, formType, quarter, Db.Param("pageIndex", pageIndex), Db.Param("pageSize", pageSize)));
            // The database has no one-byte integer: the smallint code becomes the byte column the page reads.
            DataColumn reason = rows.Columns.Add("NONDEDREASON", typeof(byte));
            reason.SetOrdinal(rows.Columns["reason"].Ordinal);
            foreach (DataRow row in rows.Rows)
            {
                row[reason] = Convert.ToByte(row["reason"]);
            }
            rows.Columns.Remove("reason");
            return rows;
        }

        /// <summary>
        /// One page of the filed deductions (of the regular data when showAllRecords) that match the section, the
        /// name and the challan serial no (-1 = all); each row's RecordCount is the number of all that match.
        /// </summary>
        public List<eReturnDeductee> GetExistingDeductions(int pageIndex, int pageSize, int branchId, int formType, int quarter, int sectionId, string name, bool showAllRecords, int challanSerialNo)
        {
            DataTable rows = Db.Query(
                DeductionColumns + ", count(*) OVER () AS record_count"
                + string.Format(DeductionsOf, showAllRecords ? "deduction" : "filed_deduction") + SectionAndName
                + " AND (@challanSerialNo = -1 OR x.challan_serial_no = @challanSerialNo)" + OnePage,
                Statement(branchId, formType, quarter, Db.Param("pageIndex", pageIndex), Db.Param("pageSize", pageSize),
                    Db.Param("sectionId", sectionId), Db.Param("name", name), Db.Param("challanSerialNo", challanSerialNo)));
            var deductions = new List<eReturnDeductee>();
            foreach (DataRow row in rows.Rows)
            {
                Deduction d = ToDeduction(row);
                deductions.Add(new eReturnDeductee
                {
                    DeductionSerialNo = d.DeductionSerialNo,
                    DeducteeSerialNo = (int)row["deductee_serial_no"],
                    DeducteeName = d.DeducteeName,
                    DeducteePAN = d.DeducteePAN,
                    SectionID = d.SectionID,
                    SectionName = d.SectionName,
                    PaymentMade = d.PaymentMade,
                    PaymentDate = d.PaymentDate,
                    IncomeTaxRate = d.IncomeTaxRate,
                    IncomeTax = d.IncomeTax,
                    SurchargeRate = d.SurchargeRate,
                    Surcharge = d.Surcharge,
                    EducationCessRate = d.EducationCessRate,
                    EducationCess = d.EducationCess,
                    TaxDeductedRate = d.TaxDeductedRate,
                    TaxDeducted = d.TaxDeducted,
                    TaxDeductedDate = d.DeductedDate,
                    EreturnChallanNo = d.ChallanSerialNo,
                    NonDeductionReason = d.NonDeductionReason,
                    BookEntry = d.BookEntry,
                    GrossingUpIndicator = d.GrossingUp.ToString(),
                    RecordCount = Convert.ToInt32(row["record_count"])
                });
            }
            return deductions;
        }

        /// <summary>How many deductions GetExistingDeductions pages through for the same filters.</summary>
        public int GetExistingDedsCount(int branchId, int formType, int quarter, int sectionId, string name, bool showAllRecords, int challanSerialNo)
        {
            return Convert.ToInt32(Db.Scalar(
                "SELECT count(*)" + string.Format(DeductionsOf, showAllRecords ? "deduction" : "filed_deduction") + SectionAndName
                + " AND (@challanSerialNo = -1 OR x.challan_serial_no = @challanSerialNo)",
                Statement(branchId, formType, quarter,
                    Db.Param("sectionId", sectionId), Db.Param("name", name), Db.Param("challanSerialNo", challanSerialNo))));
        }

        /// <summary>Column DEDUCTIONSERIALNO (int): the filed deductions of the section and name from serialNoFrom on, ascending.</summary>
        public DataTable GetExistingDedSerNos(int branchId, int formType, int quarter, int sectionId, string name, int serialNoFrom)
        {
            return Db.Query(
                @"SELECT x.deduction_serial_no AS ""DEDUCTIONSERIALNO"""
                + string.Format(DeductionsOf, "filed_deduction") + SectionAndName
                + " AND x.deduction_serial_no >= @serialNoFrom ORDER BY x.deduction_serial_no",
                Statement(branchId, formType, quarter,
                    Db.Param("sectionId", sectionId), Db.Param("name", name), Db.Param("serialNoFrom", serialNoFrom)));
        }

        /// <summary>The serial numbers that hold a correction record, ascending.</summary>
        public List<int> GetUpdatedDeductionSlNosList(int branchId, int formType, int quarter)
        {
            DataTable rows = Db.Query(
                @"SELECT deduction_serial_no FROM correction_deduction
                   WHERE branch_id = @branchId AND form_id = @formId AND quarter = @quarter
                   ORDER BY deduction_serial_no",
                Statement(branchId, formType, quarter));
            var serialNos = new List<int>();
            foreach (DataRow row in rows.Rows)
            {
                serialNos.Add((int)row["deduction_serial_no"]);
            }
            return serialNos;
        }

        /// <summary>One page of the excluded deductions of the section and name.</summary>
        public List<Deduction> ShowExcludedDeductionDetails(int pageIndex, int pageSize, int branchId, int formType, int quarter, int sectionId, string name)
        {
            return ToDeductions(Db.Query(
                DeductionColumns + string.Format(DeductionsOf, "deduction") + Excluded + SectionAndName + OnePage,
                Statement(branchId, formType, quarter, Db.Param("pageIndex", pageIndex), Db.Param("pageSize", pageSize),
                    Db.Param("sectionId", sectionId), Db.Param("name", name))));
        }

        public int GetExcludedDeductionDetailsCount(int branchId, int formType, int quarter, int sectionId, string name)
        {
            return Convert.ToInt32(Db.Scalar(
                "SELECT count(*)" + string.Format(DeductionsOf, "deduction") + Excluded + SectionAndName,
                Statement(branchId, formType, quarter,
                    Db.Param("sectionId", sectionId), Db.Param("name", name))));
        }

        /// <summary>The filed deductions that no challan holds.</summary>
        public List<Deduction> ShowUnlinkedDeductionDetails(int branchId, int formType, int quarter)
        {
            return ToDeductions(Db.Query(
                DeductionColumns + string.Format(DeductionsOf, "filed_deduction")
                + " AND x.challan_serial_no IS NULL ORDER BY x.deduction_serial_no",
                Statement(branchId, formType, quarter)));
        }

        /// <summary>
        /// Adds the excluded deductions of the comma list to the correction; true when every one of them was
        /// added, and none is added otherwise.
        /// </summary>
        public bool CreateExcludeDeductions(int branchId, int formType, int quarter, string excludedItems)
        {
            DataRow counts = AddExcludedDeductions(branchId, formType, quarter, excludedItems, null);
            return Convert.ToInt64(counts["added"]) == Convert.ToInt64(counts["wanted"]);
        }

        /// <summary>Adds every regular deduction of a nil return to the correction; true when it added any.</summary>
        public bool CreateAllExistingRecords(int branchId, int formType, int quarter, int financialYear)
        {
            DataRow counts = AddExcludedDeductions(branchId, formType, quarter, null, financialYear);
            return Convert.ToInt64(counts["added"]) > 0;
        }

        /// <summary>
        /// Copies excluded deductions (those of the comma list serialNos, or all when it is null) into the
        /// correction as added deductions under the next free serial numbers, in the order of theirs. Gives the
        /// numbers added and wanted; with a list, nothing is added unless all of them can be.
        /// </summary>
        private static DataRow AddExcludedDeductions(int branchId, int formType, int quarter, string serialNos, object financialYear)
        {
            DataTable counts = Db.Query(
                @"WITH wanted AS (SELECT DISTINCT unnest(string_to_array(@serialNos::text, ','))::int AS serial_no),
                 src AS (SELECT x.*, e.name, e.pan,
                                (SELECT fc.challan_serial_no FROM filed_challan fc
                                  WHERE fc.branch_id = x.branch_id AND fc.form_id = x.form_id AND fc.quarter = x.quarter
                                    AND fc.challan_serial_no = x.challan_serial_no) AS filed_challan_serial_no,
                                COALESCE((SELECT max(n.deduction_serial_no)
                                            FROM (SELECT deduction_serial_no FROM filed_deduction
                                                   WHERE branch_id = @branchId AND form_id = @formId AND quarter = @quarter
                                                  UNION ALL
                                                  SELECT deduction_serial_no FROM correction_deduction
                                                   WHERE branch_id = @branchId AND form_id = @formId AND quarter = @quarter) n), 0)
                                + row_number() OVER (ORDER BY x.deduction_serial_no) AS new_serial_no"
                + string.Format(DeductionsOf, "deduction")
                + Excluded + @" AND (@serialNos::text IS NULL OR x.deduction_serial_no IN (SELECT serial_no FROM wanted))),
                 added AS (
                    INSERT INTO correction_deduction (branch_id, form_id, quarter, deduction_serial_no, correction_status,
                        deduction_id, deductee_serial_no, deductee_name, deductee_pan, section_id, challan_serial_no,
                        amt_cash_drawn, payment_made, payment_date, income_tax_rate, income_tax, surcharge_rate, surcharge,
                        education_cess_rate, education_cess, tax_rate, total_deducted, deducted_date, is_tax_info_editable,
                        non_ded_reason, is_book_entry, is_grossing_up, cert_no, tds_rate_as_per, ack_no, remittance_id,
                        country_id, email_ded, contact_no_ded, address_ded, ident_num_ded, remarks1, remarks3, financial_year)
                    SELECT branch_id, form_id, quarter, new_serial_no, @status,
                        deduction_id, deductee_serial_no, name, pan, section_id, filed_challan_serial_no,
                        amt_cash_drawn, payment_made, payment_date, income_tax_rate, income_tax, surcharge_rate, surcharge,
                        education_cess_rate, education_cess, tax_rate, total_deducted, deducted_date, is_tax_info_editable,
                        non_ded_reason, is_book_entry, is_grossing_up, cert_no, tds_rate_as_per, ack_no, remittance_id,
                        country_id, email_ded, contact_no_ded, address_ded, ident_num_ded, remarks1, remarks3, @financialYear
                      FROM src
                     WHERE @serialNos::text IS NULL OR (SELECT count(*) FROM src) = (SELECT count(*) FROM wanted)
                    RETURNING 1)
                SELECT (SELECT count(*) FROM added) AS added, (SELECT count(*) FROM wanted) AS wanted",
                Statement(branchId, formType, quarter, Db.Param("serialNos", serialNos), Db.Param("financialYear", financialYear),
                    Db.Param("status", (short)CorrectionStatus.Add)));
            return counts.Rows[0];
        }

        private static List<Deduction> ToDeductions(DataTable rows)
        {
            var deductions = new List<Deduction>();
            foreach (DataRow row in rows.Rows)
            {
                deductions.Add(ToDeduction(row));
            }
            return deductions;
        }

        /// <summary>A row of DeductionColumns; a missing date is DefaultDate, a missing challan 0.</summary>
        private static Deduction ToDeduction(DataRow row)
        {
            return new Deduction
            {
                DeductionSerialNo = (int)row["deduction_serial_no"],
                DeducteeName = (string)row["name"],
                DeducteePAN = (string)row["pan"],
                SectionID = (int)row["section_id"],
                SectionName = (string)row["section_name"],
                ChallanSerialNo = row["challan_serial_no"] == DBNull.Value ? 0 : (int)row["challan_serial_no"],
                PaymentMade = Convert.ToDouble(row["payment_made"]),
                PaymentDate = row["payment_date"] == DBNull.Value ? Common.DefaultDate : (DateTime)row["payment_date"],
                IncomeTaxRate = Convert.ToDouble(row["income_tax_rate"]),
                IncomeTax = Convert.ToDouble(row["income_tax"]),
                SurchargeRate = Convert.ToDouble(row["surcharge_rate"]),
                Surcharge = Convert.ToDouble(row["surcharge"]),
                EducationCessRate = Convert.ToDouble(row["education_cess_rate"]),
                EducationCess = Convert.ToDouble(row["education_cess"]),
                TaxDeductedRate = Convert.ToDouble(row["tax_rate"]),
                TaxDeducted = Convert.ToDouble(row["total_deducted"]),
                DeductedDate = row["deducted_date"] == DBNull.Value ? Common.DefaultDate : (DateTime)row["deducted_date"],
                NonDeductionReason = Convert.ToInt32(row["non_ded_reason"]),
                BookEntry = (bool)row["is_book_entry"],
                GrossingUp = (bool)row["is_grossing_up"]
            };
        }
    }
}
