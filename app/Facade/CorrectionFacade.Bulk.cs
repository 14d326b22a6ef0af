using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    // bulk update, export and download (issue 5)
    public partial class CorrectionFacade
    {
        /// <summary>The filed deductions of the statement whose serial numbers are in @updateItems or @deleteItems.</summary>
        private const string BulkDeductions =
            @" FROM filed_deduction f
               JOIN deductee d ON d.branch_id = f.branch_id AND d.deductee_serial_no = f.deductee_serial_no
               JOIN tax_section s ON s.form_id = f.form_id AND s.section_id = f.section_id
              WHERE f.branch_id = @branchId AND f.form_id = @formId AND f.quarter = @quarter
                AND (f.deduction_serial_no = ANY (@updateItems) OR f.deduction_serial_no = ANY (@deleteItems))";

        /// <summary>
        /// One page (pageIndex from 1) of the deductions of the pending update and delete lists (serial numbers
        /// "3,7,12"), by serial number: status Update for those of the update list, Delete for the others.
        /// </summary>
        public List<eReturnDeductee> GetUpdatedDeductionDetailsBulkUpdate(int pageIndex, int pageSize, int branchId, int formType, int quarter, string updateItems, string deleteItems)
        {
            DataTable rows = Db.Query(
                @"SELECT f.deduction_serial_no, f.deductee_serial_no, d.name, d.pan, f.section_id, s.section_name,
                         f.payment_made, f.payment_date, f.income_tax_rate, f.income_tax, f.surcharge_rate, f.surcharge,
                         f.education_cess_rate, f.education_cess, f.tax_rate, f.total_deducted, f.deducted_date,
                         f.challan_serial_no, f.non_ded_reason, f.is_book_entry, f.is_grossing_up,
                         f.deduction_serial_no = ANY (@updateItems) AS is_update"
                + BulkDeductions +
                @" ORDER BY f.deduction_serial_no
                   LIMIT @pageSize OFFSET @offset",
                Db.Param("branchId", branchId), Db.Param("formId", formType), Db.Param("quarter", quarter),
                Db.Param("updateItems", SerialNos(updateItems)), Db.Param("deleteItems", SerialNos(deleteItems)),
                // The pagers ask for page 0 when there is no row.
                Db.Param("pageSize", pageSize), Db.Param("offset", Math.Max(0, (pageIndex - 1) * pageSize)));
            var deductions = new List<eReturnDeductee>();
            foreach (DataRow row in rows.Rows)
            {
                DateTime deductedDate = Common.ConvertToDateTime(row["deducted_date"] as DateTime?);
                deductions.Add(new eReturnDeductee
                {
                    BranchId = branchId,
                    FormType = (FormType)formType,
                    Quarter = (Quarter)quarter,
                    CorrectionStatus = (bool)row["is_update"] ? CorrectionStatus.Update : CorrectionStatus.Delete,
                    DeductionSerialNo = (int)row["deduction_serial_no"],
                    DeducteeSerialNo = (int)row["deductee_serial_no"],
                    DeducteeName = (string)row["name"],
                    DeducteePAN = (string)row["pan"],
                    SectionID = (int)row["section_id"],
                    SectionName = (string)row["section_name"],
                    PaymentMade = Convert.ToDouble(row["payment_made"]),
                    PaymentDate = Common.ConvertToDateTime(row["payment_date"] as DateTime?),
                    IncomeTaxRate = Convert.ToDouble(row["income_tax_rate"]),
                    IncomeTax = Convert.ToDouble(row["income_tax"]),
                    SurchargeRate = Convert.ToDouble(row["surcharge_rate"]),
                    Surcharge = Convert.ToDouble(row["surcharge"]),
                    EducationCessRate = Convert.ToDouble(row["education_cess_rate"]),
                    EducationCess = Convert.ToDouble(row["education_cess"]),
                    TaxDeductedRate = Convert.ToDouble(row["tax_rate"]),
                    TaxDeducted = Convert.ToDouble(row["total_deducted"]),
                    DeductedDate = deductedDate,
                    TaxDeductedDate = deductedDate,
                    ChallanSerialNo = row["challan_serial_no"] as int? ?? 0,
                    NonDeductionReason = Convert.ToInt32(row["non_ded_reason"]),
                    BookEntry = (bool)row["is_book_entry"],
                    GrossingUp = (bool)row["is_grossing_up"],
                    GrossingUpIndicator = Convert.ToString(row["is_grossing_up"])
                });
            }
            return deductions;
        }

        /// <summary>How many deductions GetUpdatedDeductionDetailsBulkUpdate pages through.</summary>
        public int GetUpdatedDeductionDetailsBulkUpdateCount(int branchId, int formType, int quarter, string updateItems, string deleteItems)
        {
            return Convert.ToInt32(Db.Scalar("SELECT count(*)" + BulkDeductions,
                Db.Param("branchId", branchId), Db.Param("formId", formType), Db.Param("quarter", quarter),
                Db.Param("updateItems", SerialNos(updateItems)), Db.Param("deleteItems", SerialNos(deleteItems))));
        }

        /// <summary>
        /// The non-employee deductees of the statement (in its filed or corrected deductions) whose name starts
        /// with prefix, at most count of them, by name: NAME1 "name(serial no)" and PAN.
        /// </summary>
        public DataTable GetCorrNonEmployees_Simple(int branchId, int formType, int quarter, string prefix, int count)
        {
            return Db.Query(
                @"SELECT d.name || '(' || d.deductee_serial_no || ')' AS ""NAME1"", d.pan AS ""PAN""
                    FROM deductee d
                   WHERE d.branch_id = @branchId AND NOT d.is_employee
                     AND starts_with(lower(d.name), lower(@prefix))
                     AND (EXISTS (SELECT 1 FROM filed_deduction f
                                   WHERE f.branch_id = d.branch_id AND f.form_id = @formId AND f.quarter = @quarter
                                     AND f.deductee_serial_no = d.deductee_serial_no)
                          OR EXISTS (SELECT 1 FROM correction_deduction c
                                      WHERE c.branch_id = d.branch_id AND c.form_id = @formId AND c.quarter = @quarter
                                        AND c.deductee_serial_no = d.deductee_serial_no))
                   ORDER BY d.name, d.deductee_serial_no
                   LIMIT @count",
                Db.Param("branchId", branchId), Db.Param("formId", formType), Db.Param("quarter", quarter),
                Db.Param("prefix", prefix ?? string.Empty), Db.Param("count", count));
        }

        public ImportExportForm24 ExportForm24_Correction(int branchId, int formType, int quarter, string deductionSerialNos, int status)
        {
            return new ImportExportForm24 { DeductionsForm24 = ExportRows<ExportDeductionForm24>(branchId, formType, quarter, deductionSerialNos, status) };
        }

        public ImportExportForm26 ExportForm26(int branchId, int formType, int quarter, string deductionSerialNos, int status)
        {
            return new ImportExportForm26 { DeductionsForm26 = ExportRows<ExportDeductionForm26>(branchId, formType, quarter, deductionSerialNos, status) };
        }

        public ImportExportForm27 ExportForm27_Correction(int branchId, int formType, int quarter, string deductionSerialNos, int status)
        {
            return new ImportExportForm27 { DeductionsForm27 = ExportRows<ExportDeductionForm27>(branchId, formType, quarter, deductionSerialNos, status) };
        }

        /// <summary>
        /// One export row per filed deduction of the list ("3,7,12"), by serial number. The query names its
        /// columns after the row types' properties; each type takes those it has (by name, in any case), the
        /// others stay empty. CorrectionType is the name of the status, the name "name(deductee serial no)" as
        /// the import reads it back, the section "194C(94C)" and the remarks the reason's text as the lookup
        /// sheets list them.
        /// </summary>
        private static List<T> ExportRows<T>(int branchId, int formType, int quarter, string deductionSerialNos, int status) where T : new()
        {
            DataTable table = Db.Query(
                @"SELECT @correctionType AS ""CorrectionType"", f.deduction_serial_no AS ""DeductionSerialNo"",
                         d.name || '(' || d.deductee_serial_no || ')' AS ""DeducteeName"", d.pan AS ""PAN"",
                         s.section_name || '(' || s.tax_name || ')' AS ""SectionName"",
                         f.payment_made AS ""AmountOfPayment"",
                         COALESCE(to_char(f.payment_date, 'DD/MM/YYYY'), '') AS ""AmountPaidCreditedDate"",
                         f.tax_rate AS ""TaxDeductedRate"", f.total_deducted AS ""TaxDeducted"",
                         COALESCE(to_char(f.deducted_date, 'DD/MM/YYYY'), '') AS ""TaxDeductedDate"",
                         f.income_tax_rate AS ""IncomeTaxRate"", f.income_tax AS ""IncomeTaxAmount"",
                         f.surcharge_rate AS ""SurchargeRate"", f.surcharge AS ""SurchargeAmount"",
                         f.education_cess_rate AS ""CessRate"", f.education_cess AS ""CessAmount"",
                         f.non_ded_reason,
                         CASE WHEN f.is_book_entry THEN 'Yes' ELSE 'No' END AS ""BookEntryString"",
                         f.cert_no AS ""CertNo"", COALESCE(f.challan_serial_no::text, '') AS ""ChallanSerialNo"",
                         trim(f.tds_rate_as_per) AS ""ADDRESS5"", f.ack_no AS ""ACKNO"",
                         COALESCE(r.particulars, '') AS ""Particulars"", COALESCE(c.country_name, '') AS ""COUNTRYNAME"",
                         CASE WHEN f.is_grossing_up THEN 'Yes' ELSE 'No' END AS ""ISGROSSINGUP"",
                         f.email_ded AS ""EMAILDED"", f.contact_no_ded AS ""CONTACTNODED"",
                         f.address_ded AS ""ADDRESSDED"", f.ident_num_ded AS ""IDENTNUMDED""
                    FROM filed_deduction f
                    JOIN deductee d ON d.branch_id = f.branch_id AND d.deductee_serial_no = f.deductee_serial_no
                    JOIN tax_section s ON s.form_id = f.form_id AND s.section_id = f.section_id
                    LEFT JOIN remittance r ON r.remittance_id = f.remittance_id
                    LEFT JOIN country c ON c.country_code = f.country_id
                   WHERE f.branch_id = @branchId AND f.form_id = @formId AND f.quarter = @quarter
                     AND f.deduction_serial_no = ANY (@serialNos)
                   ORDER BY f.deduction_serial_no",
                Db.Param("correctionType", ((CorrectionStatus)status).ToString()),
                Db.Param("branchId", branchId), Db.Param("formId", formType), Db.Param("quarter", quarter),
                Db.Param("serialNos", SerialNos(deductionSerialNos)));

            // The remarks as the Remarks_For_Deduction sheet lists them; 24Q names the column differently.
            Type reasons = formType == (int)FormType.Form24 ? typeof(NonDeductionReasonForForm24)
                : formType == (int)FormType.Form26 ? typeof(NonDeductionReasonForForm26) : typeof(NonDeductionReasonForForm27);
            var reasonText = new Dictionary<int, string>();
            foreach (DataRow reason in EnumConvertor.ToDataTable(reasons, typeof(HumanReadableAttribute)).Rows)
            {
                reasonText[(int)reason["Value"]] = (string)reason["Name"];
            }
            table.Columns.Add("NonDeductionReasonString", typeof(string));
            table.Columns.Add("NonDeductionReasonExport", typeof(string));
            foreach (DataRow row in table.Rows)
            {
                string text;
                row["NonDeductionReasonString"] = row["NonDeductionReasonExport"] = reasonText.TryGetValue(Convert.ToInt32(row["non_ded_reason"]), out text) ? text : string.Empty;
            }

            var rows = new List<T>();
            PropertyInfo[] properties = typeof(T).GetProperties();
            foreach (DataRow row in table.Rows)
            {
                var item = new T();
                foreach (PropertyInfo property in properties)
                {
                    if (table.Columns.Contains(property.Name))
                    {
                        property.SetValue(item, Convert.ChangeType(row[property.Name], property.PropertyType, CultureInfo.InvariantCulture), null);
                    }
                }
                rows.Add(item);
            }
            return rows;
        }

        /// <summary>The serial numbers of a list such as "3,7,12" (the page's pending lists).</summary>
        private static int[] SerialNos(string items)
        {
            var serialNos = new List<int>();
            foreach (string item in (items ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                serialNos.Add(Common.ConvertToInt(item.Trim()));
            }
            return serialNos.ToArray();
        }
    }
}
