using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>Bulk update, export and download.</summary>
    public partial class CorrectionFacade
    {
        /// <summary>
        /// The filed deductions of the statement whose serial numbers are in @updateItems (status Update) or
        /// @deleteItems (status Delete).
        /// </summary>
        private static string BulkRows
        {
            get
            {
                return FiledRows("CASE WHEN fd.deduction_serial_no = ANY (@updateItems) THEN 2 ELSE 4 END")
                    + " AND (fd.deduction_serial_no = ANY (@updateItems) OR fd.deduction_serial_no = ANY (@deleteItems))";
            }
        }

        /// <summary>
        /// One page (pageIndex from 1) of the deductions of the pending update and delete lists (serial numbers
        /// "3,7,12"), by serial number.
        /// </summary>
        public List<eReturnDeductee> GetUpdatedDeductionDetailsBulkUpdate(int pageIndex, int pageSize, int branchId, int formType, int quarter, string updateItems, string deleteItems)
        {
            DataTable rows = Db.Query(Detailed(BulkRows) + " ORDER BY r.deduction_serial_no LIMIT @pageSize OFFSET @offset",
                Statement(branchId, formType, quarter, Db.Param("updateItems", Serials(updateItems)), Db.Param("deleteItems", Serials(deleteItems)),
                    // The pagers ask for page 0 when there is no row.
                    Db.Param("pageSize", pageSize), Db.Param("offset", Math.Max(0, (pageIndex - 1) * pageSize))));
            return rows.Rows.Cast<DataRow>().Select(row => ToDeductee(row, branchId, formType, quarter)).ToList();
        }

        /// <summary>How many deductions GetUpdatedDeductionDetailsBulkUpdate pages through.</summary>
        public int GetUpdatedDeductionDetailsBulkUpdateCount(int branchId, int formType, int quarter, string updateItems, string deleteItems)
        {
            return Convert.ToInt32(Db.Scalar("SELECT count(*) FROM (" + BulkRows + ") r",
                Statement(branchId, formType, quarter, Db.Param("updateItems", Serials(updateItems)), Db.Param("deleteItems", Serials(deleteItems)))));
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
                Statement(branchId, formType, quarter, Db.Param("prefix", prefix ?? string.Empty), Db.Param("count", count)));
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
                Statement(branchId, formType, quarter,
                    Db.Param("correctionType", ((CorrectionStatus)status).ToString()), Db.Param("serialNos", Serials(deductionSerialNos))));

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
    }
}
