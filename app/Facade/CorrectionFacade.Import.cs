using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Npgsql;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>Import of the corrected workbook.</summary>
    public partial class CorrectionFacade
    {
        /// <summary>
        /// The stored identifiers of the filed deductions of the list ("3,7,12") and their filed amounts, as
        /// CorrectionRecordBuilder.BuildDeductionRecord reads them: DEDUCTIONSERIALNO, DEDUCTIONID (the regular
        /// deduction), DEDUCTIONERETURNID (the filed deduction) and LASTINCOMETAX .. LASTTOTALDEDUCTED.
        /// </summary>
        public DataTable GetImportDeductionIds(int branchId, int formType, int quarter, string deductionSerialNos)
        {
            return Db.Query(
                @"SELECT deduction_serial_no AS ""DEDUCTIONSERIALNO"", deduction_id AS ""DEDUCTIONID"", filed_deduction_id AS ""DEDUCTIONERETURNID"",
                         income_tax AS ""LASTINCOMETAX"", surcharge AS ""LASTSURCHARGE"", education_cess AS ""LASTEDUCATIONCESS"",
                         total_deducted AS ""LASTTOTALDEDUCTED""
                    FROM filed_deduction
                   WHERE branch_id = @branchId AND form_id = @formId AND quarter = @quarter AND deduction_serial_no = ANY (@serialNos)",
                Statement(branchId, formType, quarter, Db.Param("serialNos", Serials(deductionSerialNos))));
        }

        /// <summary>
        /// The filed challans of the list ("2,5") as CorrectionRecordBuilder.BuildChallanRecord reads them (the LAST*
        /// columns are the filed values themselves, CHALLANERETURNID the filed challan); MODEOFPAYMENT and
        /// ISUPDATECHALLAN are bytes, as it reads them.
        /// </summary>
        public DataTable GetImportChallans(int branchId, int formType, int quarter, string challanSerialNos)
        {
            DataTable rows = Db.Query(
                @"SELECT fc.challan_serial_no AS ""CHALLANSERIALNO"", fc.challan_id AS ""CHALLANID"", fc.income_tax AS ""INCOMETAX"",
                         fc.surcharge AS ""SURCHARGE"", fc.education_cess AS ""EDUCATIONCESS"", fc.interest AS ""INTEREST"",
                         fc.penalty AS ""PENALTY"", fc.others AS ""OTHERS"", fc.challan_total AS ""CHALLANTOTAL"",
                         fc.challan_total AS ""LASTCHALLANTOTAL"", fc.challan_id AS ""CHALLANERETURNID"",
                         (SELECT count(*)::integer FROM filed_deduction f
                           WHERE f.branch_id = fc.branch_id AND f.form_id = fc.form_id AND f.quarter = fc.quarter
                             AND f.challan_serial_no = fc.challan_serial_no) AS ""LINKDEDCOUNT"",
                         fc.is_nil_challan AS ""ISNILCHALLAN"", NULL::smallint AS ""ISUPDATECHALLAN"", fc.mode_of_payment AS ""MODEOFPAYMENT"",
                         fc.bank_challan_no AS ""BANKCHALLANNO"", fc.bank_challan_no AS ""LASTBANKCHALLANNO"",
                         fc.transfer_voucher_no AS ""TRNVOUCHERNO"", fc.transfer_voucher_no AS ""LASTTRNVOUCHERNO"",
                         fc.bank_id AS ""BANKID"", fc.bank_id AS ""LASTBANKID"", fc.challan_paid_date AS ""CHALLANPAIDDATE"",
                         fc.challan_paid_date AS ""LASTCHALLANPAIDDATE"", fc.date_of_debit AS ""DATEOFDEBIT"", fc.is_company AS ""ISCOMPANY"",
                         fc.cheque_no AS ""CHEQUENO"", fc.cheque_date AS ""CHEQUEDATE"", fc.cheque_drawn_on AS ""CHEQUEDRAWNON"",
                         fc.tran_ref_no AS ""TRANREFNO"", fc.tv_receipt_number AS ""TVRECEIPTNUMBER"", fc.matched_id AS ""MATCHEDID"",
                         fc.expected_did AS ""EXPECTEDDID"", fc.challan_edit_mode AS ""CHALLANEDITMODE"", fc.pending_amount AS ""PENDINGAMOUNT"",
                         fc.fee AS ""FEE"", fc.minor_head AS ""MINORHEAD"", fc.update_indicator AS ""UPDATEINDICATOR"",
                         fc.is_online_challan AS ""ISONLINECHALLAN""
                    FROM filed_challan fc
                   WHERE fc.branch_id = @branchId AND fc.form_id = @formId AND fc.quarter = @quarter
                     AND fc.challan_serial_no = ANY (@serialNos)",
                Statement(branchId, formType, quarter, Db.Param("serialNos", Serials(challanSerialNos))));
            DataTable challans = rows.Clone();
            challans.Columns["ISUPDATECHALLAN"].DataType = typeof(byte);
            challans.Columns["MODEOFPAYMENT"].DataType = typeof(byte);
            foreach (DataRow row in rows.Rows)
            {
                challans.Rows.Add(row.ItemArray);
            }
            return challans;
        }

        /// <summary>
        /// The correction of a deduction from a record of BuildDeductionRecord, column by column, the values under the
        /// record's member names (@name): the status is the record's update indicator (2 Update, 5 Add), the dates its
        /// dd/MM/yyyy texts, a remittance or country of -1 none, the deductee's name and PAN those of its serial number.
        /// </summary>
        private static readonly string ImportedDeduction = Upsert("correction_deduction", "deduction_serial_no", new[,]
        {
            { "deduction_serial_no", "@DeductionSerialNo" }, { "correction_status", "@updateindicator" }, { "deduction_id", "@DeductionId" },
            { "filed_deduction_id", "@DeductionerReturnId" }, { "deductee_serial_no", "@DeducteeSerialNo" },
            { "deductee_name", "COALESCE((SELECT name FROM deductee WHERE branch_id = @branchId AND deductee_serial_no = @DeducteeSerialNo), '')" },
            { "deductee_pan", "COALESCE((SELECT pan FROM deductee WHERE branch_id = @branchId AND deductee_serial_no = @DeducteeSerialNo), '')" },
            { "section_id", "@sectionid" }, { "challan_serial_no", "@ChallanSerialNo" }, { "payment_made", "@paymentmade" },
            { "payment_date", "to_date(@paymentdate, 'DD/MM/YYYY')" }, { "income_tax_rate", "@incometaxrate" }, { "income_tax", "@incometax" },
            { "surcharge_rate", "@surchargerate" }, { "surcharge", "@surcharge" }, { "education_cess_rate", "@educationcessrate" },
            { "education_cess", "@educationcess" }, { "tax_rate", "@taxdeductedrate" }, { "total_deducted", "@taxdeducted" },
            { "deducted_date", "to_date(@deducteddate, 'DD/MM/YYYY')" }, { "is_book_entry", "@bookentry" },
            { "non_ded_reason", "@nondeductionreason" }, { "is_grossing_up", "@grossingup" }, { "mode", "@mode" },
            { "update_indicator", "@updateindicator" }, { "matched_id", "@MatchedId" }, { "cert_no", "@printcertno" },
            { "tds_rate_as_per", "@lowertax" }, { "ack_no", "@acknowledgementnumber" }, { "remittance_id", "NULLIF(@REMITTANCEID, -1)" },
            { "country_id", "NULLIF(@CountryID, -1)" }, { "email_ded", "@Email" }, { "contact_no_ded", "@ContactNo" },
            { "address_ded", "@Address" }, { "ident_num_ded", "@IDENTNUM" }, { "financial_year", "@financialYear" }
        });

        /// <summary>
        /// The corrected challan from a record of BuildChallanRecord, column by column: its BSR code that of the filed
        /// challan, its update indicator the record's updateIndicator (that of the import).
        /// </summary>
        private static readonly string ImportedChallan = Upsert("correction_challan", "challan_serial_no", new[,]
        {
            { "challan_serial_no", "@challanSerialNo" }, { "challan_id", "@challanid" }, { "section_id", "@sectionid" },
            { "income_tax", "@incometax" }, { "surcharge", "@surcharge" }, { "education_cess", "@educationcess" }, { "interest", "@interest" },
            { "penalty", "@penalty" }, { "others", "@others" }, { "fee", "@fee" }, { "challan_total", "@challantotal" },
            { "is_nil_challan", "@isnilchallan" }, { "mode_of_payment", "@modeofpayment" },
            { "bsr_code", "COALESCE((SELECT bsr_code FROM filed_challan WHERE challan_id = @challanid), '')" }, { "bank_id", "@bankid" },
            { "bank_challan_no", "@bankchallanno" }, { "transfer_voucher_no", "@tranvoucherno" },
            { "challan_paid_date", "to_date(@challanpaiddate, 'DD/MM/YYYY')" }, { "date_of_debit", "to_date(@dateofdebit, 'DD/MM/YYYY')" },
            { "is_company", "@iscompany" }, { "cheque_no", "@chequeno" }, { "cheque_date", "to_date(@chequedate, 'DD/MM/YYYY')" },
            { "cheque_drawn_on", "@chequedrawnon" }, { "tran_ref_no", "@tranrefno" }, { "tv_receipt_number", "@tVReceiptNumber" },
            { "minor_head", "@minorhead" }, { "is_online_challan", "@IsOnlineChallan" }, { "matched_id", "@MatchedId" },
            { "expected_did", "@ExpectedDid" }, { "challan_edit_mode", "@ChallanEditMode" }, { "pending_amount", "@pendingamount" },
            { "update_indicator", "@updateIndicator" }
        });

        /// <summary>
        /// INSERT of a row of the statement (@branchId, @fvtype, @QUARTER: the records' names) with the values of the
        /// columns given; a row saved before under the same key is replaced by it.
        /// </summary>
        private static string Upsert(string table, string key, string[,] values)
        {
            var columns = new List<string>();
            var expressions = new List<string>();
            for (int i = 0; i < values.GetLength(0); i++)
            {
                columns.Add(values[i, 0]);
                expressions.Add(values[i, 1]);
            }
            return "INSERT INTO " + table + " (branch_id, form_id, quarter, " + string.Join(", ", columns) + ")"
                + " VALUES (@branchId, @fvtype, @QUARTER, " + string.Join(", ", expressions) + ")"
                + " ON CONFLICT (branch_id, form_id, quarter, " + key + ") DO UPDATE SET "
                + string.Join(", ", columns.Select(column => column + " = EXCLUDED." + column)) + ", saved_at = now()";
        }

        /// <summary>
        /// Saves the records of an imported workbook in one transaction: each deduction record (BuildDeductionRecord) as
        /// the correction of its deduction, each challan record (BuildChallanRecord) as the correction of its challan;
        /// a correction saved before under the same serial number is replaced; the deductions with the financial year
        /// given. Gives the number of deductions saved.
        /// </summary>
        public int SaveImportedCorrections(List<object> deductions, List<object> challans, int financialYear)
        {
            using (var connection = new NpgsqlConnection(Db.ConnectionString))
            {
                connection.Open();
                using (NpgsqlTransaction transaction = connection.BeginTransaction())
                {
                    foreach (object record in deductions)
                    {
                        SaveRecord(connection, transaction, ImportedDeduction, record, Db.Param("financialYear", financialYear));
                    }
                    foreach (object record in challans)
                    {
                        SaveRecord(connection, transaction, ImportedChallan, record);
                    }
                    transaction.Commit();
                }
            }
            return deductions.Count;
        }

        /// <summary>
        /// Runs the statement with the record's members that it names (@member, the letter case as written: a challan
        /// record has both updateIndicator and UpdateIndicator), and the parameters given; a char is sent as text.
        /// </summary>
        private static void SaveRecord(NpgsqlConnection connection, NpgsqlTransaction transaction, string sql, object record, params NpgsqlParameter[] more)
        {
            using (var command = new NpgsqlCommand(sql, connection, transaction))
            {
                command.Parameters.AddRange(more);
                foreach (PropertyInfo member in record.GetType().GetProperties())
                {
                    if (Regex.IsMatch(sql, "@" + member.Name + @"\b"))
                    {
                        object value = member.GetValue(record, null);
                        command.Parameters.Add(Db.Param(member.Name, value is char ? value.ToString() : value));
                    }
                }
                command.ExecuteNonQuery();
            }
        }
    }
}
