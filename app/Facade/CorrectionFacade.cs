using System;
using System.Collections.Generic;
using System.Data;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// The correction of one filed statement: a branch, a form (1 = 24Q, 2 = 26Q, 3 = 27Q) and a
    /// quarter (1-4). Tables in db/schema.sql.
    /// </summary>
    public class CorrectionFacade
    {
        public CorrectionFacade()
        {
        }

        // ---- opening the page

        /// <summary>True when the statement was filed (it has a batch header) with no deduction in it.</summary>
        public bool IsNilReturn(int branchId, int formType, int quarter)
        {
            object nil = Db.Scalar(
                @"SELECT EXISTS (SELECT 1 FROM batch_header
                                  WHERE branch_id = @branchId AND form_id = @formId AND quarter = @quarter)
                     AND NOT EXISTS (SELECT 1 FROM filed_deduction
                                      WHERE branch_id = @branchId AND form_id = @formId AND quarter = @quarter)",
                Db.Param("branchId", branchId), Db.Param("formId", formType), Db.Param("quarter", quarter));
            return (bool)nil;
        }

        /// <summary>The batch headers of the statement: the regular one and its corrections, oldest first.</summary>
        public List<eReturnBatchHeader> GetCorrDeductorDetails(int branchId, int formType, int quarter)
        {
            DataTable rows = Db.Query(
                @"SELECT correction_status, category_code, status_id, deductor_type_id
                    FROM batch_header
                   WHERE branch_id = @branchId AND form_id = @formId AND quarter = @quarter
                   ORDER BY batch_header_id",
                Db.Param("branchId", branchId), Db.Param("formId", formType), Db.Param("quarter", quarter));
            var headers = new List<eReturnBatchHeader>();
            foreach (DataRow row in rows.Rows)
            {
                headers.Add(new eReturnBatchHeader
                {
                    CorrectionStatus = (CorrectionStatus)Convert.ToInt32(row["correction_status"]),
                    CategoryCode = (string)row["category_code"],
                    StatusID = (int)row["status_id"],
                    DeductorTypeID = (int)row["deductor_type_id"]
                });
            }
            return headers;
        }

        /// <summary>
        /// Every section of the form. The page itself drops the ones that the financial year and
        /// quarter rule out (LoadSections), so neither the branch nor the quarter narrows the list.
        /// </summary>
        public List<TaxSections> GetCorrTaxSections(int branchId, short formType, short quarter)
        {
            return DeductionFacade.SectionsOfForm(formType);
        }

        /// <summary>The serial numbers of the filed statement's challans, ascending.</summary>
        public List<eReturnChallan> GetCorrChallanSlNos(int branchId, int formType, int quarter)
        {
            DataTable rows = Db.Query(
                @"SELECT DISTINCT challan_serial_no
                    FROM filed_challan
                   WHERE branch_id = @branchId AND form_id = @formId AND quarter = @quarter
                   ORDER BY challan_serial_no",
                Db.Param("branchId", branchId), Db.Param("formId", formType), Db.Param("quarter", quarter));
            var challans = new List<eReturnChallan>();
            foreach (DataRow row in rows.Rows)
            {
                challans.Add(new eReturnChallan { ChallanSerialNo = (int)row["challan_serial_no"] });
            }
            return challans;
        }

        // ---- view existing deductions and mark them (issue 3)

        public DataTable GetAllExistingDeductionsinCorr(int pageIndex, int pageSize, int branchId, int formType, int quarter)
        {
            throw new NotSupportedException("GetAllExistingDeductionsinCorr (issue 3: View the filed deductions and mark them for correction)");
        }

        public List<eReturnDeductee> GetExistingDeductions(int startRow, int pageSize, int branchId, int formType, int quarter, int sectionId, string name, bool showAllRecords, int challanSerialNo)
        {
            throw new NotSupportedException("GetExistingDeductions (issue 3: View the filed deductions and mark them for correction)");
        }

        public int GetExistingDedsCount(int branchId, int formType, int quarter, int sectionId, string name, bool showAllRecords, int challanSerialNo)
        {
            throw new NotSupportedException("GetExistingDedsCount (issue 3: View the filed deductions and mark them for correction)");
        }

        public DataTable GetExistingDedSerNos(int branchId, int formType, int quarter, int sectionId, string name, int serialNoFrom)
        {
            throw new NotSupportedException("GetExistingDedSerNos (issue 3: View the filed deductions and mark them for correction)");
        }

        public List<int> GetUpdatedDeductionSlNosList(int branchId, int formType, int quarter)
        {
            throw new NotSupportedException("GetUpdatedDeductionSlNosList (issue 3: View the filed deductions and mark them for correction)");
        }

        public List<Deduction> ShowExcludedDeductionDetails(int pageIndex, int pageSize, int branchId, int formType, int quarter, int sectionId, string name)
        {
            throw new NotSupportedException("ShowExcludedDeductionDetails (issue 3: View the filed deductions and mark them for correction)");
        }

        public int GetExcludedDeductionDetailsCount(int branchId, int formType, int quarter, int sectionId, string name)
        {
            throw new NotSupportedException("GetExcludedDeductionDetailsCount (issue 3: View the filed deductions and mark them for correction)");
        }

        public List<Deduction> ShowUnlinkedDeductionDetails(int branchId, int formType, int quarter)
        {
            throw new NotSupportedException("ShowUnlinkedDeductionDetails (issue 3: View the filed deductions and mark them for correction)");
        }

        public bool CreateExcludeDeductions(int branchId, int formType, int quarter, string excludedItems)
        {
            throw new NotSupportedException("CreateExcludeDeductions (issue 3: View the filed deductions and mark them for correction)");
        }

        public bool CreateAllExistingRecords(int branchId, int formType, int quarter, int financialYear)
        {
            throw new NotSupportedException("CreateAllExistingRecords (issue 3: View the filed deductions and mark them for correction)");
        }

        // ---- correct, save and remove deductions (issue 4)

        public List<eReturnDeductee> GetUpdatedDeductionDetails(int startRow, int pageSize, int branchId, int formType, int quarter,
            string updateItems, string deleteItems, string excludedItems, string unlinkedDedItems,
            int deductionSerialNo, string name, int pan, string section, double amountFrom, double amountTo,
            DateTime paidDateFrom, DateTime paidDateTo, double taxDeductedFrom, double taxDeductedTo,
            DateTime taxDateFrom, DateTime taxDateTo, int nonDeductionReason)
        {
            throw new NotSupportedException("GetUpdatedDeductionDetails (issue 4: Correct, save and remove deductions)");
        }

        public int GetUpdatedDedsCount(int branchId, int formType, int quarter,
            string updateItems, string deleteItems, string excludedItems, string unlinkedDedItems,
            int deductionSerialNo, string name, int pan, string section, double amountFrom, double amountTo,
            DateTime paidDateFrom, DateTime paidDateTo, double taxDeductedFrom, double taxDeductedTo,
            DateTime taxDateFrom, DateTime taxDateTo, int nonDeductionReason)
        {
            throw new NotSupportedException("GetUpdatedDedsCount (issue 4: Correct, save and remove deductions)");
        }

        public eReturnDeductee GetDeductionDetail(int branchId, int formType, int quarter, int deductionSerialNo)
        {
            throw new NotSupportedException("GetDeductionDetail (issue 4: Correct, save and remove deductions)");
        }

        public eReturnDeductee GetExcludedDeductionDetail(int branchId, int formType, int quarter, int deductionSerialNo)
        {
            throw new NotSupportedException("GetExcludedDeductionDetail (issue 4: Correct, save and remove deductions)");
        }

        public eReturnDeductee GetUnlinkedDeductions(int branchId, int formType, int quarter, int deductionSerialNo)
        {
            throw new NotSupportedException("GetUnlinkedDeductions (issue 4: Correct, save and remove deductions)");
        }

        public NonEmployee GetExcludedNonEmployeeDetail(int branchId, int deducteeSerialNo)
        {
            throw new NotSupportedException("GetExcludedNonEmployeeDetail (issue 4: Correct, save and remove deductions)");
        }

        public NonEmployee GetCorrNonEmployeeDetail(int branchId, int formType, int quarter, int deducteeSerialNo)
        {
            throw new NotSupportedException("GetCorrNonEmployeeDetail (issue 4: Correct, save and remove deductions)");
        }

        public string GetRTBranchCodeForCorrection(int branchId, int formType, int quarter, int eReturnId, int eReturnChallanNo)
        {
            throw new NotSupportedException("GetRTBranchCodeForCorrection (issue 4: Correct, save and remove deductions)");
        }

        public int SaveCorrDeductionDetail(eReturnDeductee deduction)
        {
            throw new NotSupportedException("SaveCorrDeductionDetail (issue 4: Correct, save and remove deductions)");
        }

        public int RemoveCorrDeductionDetail(int branchId, int formType, int quarter, int deductionSerialNo, int challanSerialNo, int correctionStatus)
        {
            throw new NotSupportedException("RemoveCorrDeductionDetail (issue 4: Correct, save and remove deductions)");
        }

        public bool UpdateCorrectionDetails(CorrectionDetails details)
        {
            throw new NotSupportedException("UpdateCorrectionDetails (issue 4: Correct, save and remove deductions)");
        }

        // ---- bulk update, export and download (issue 5)

        public List<eReturnDeductee> GetUpdatedDeductionDetailsBulkUpdate(int startRow, int pageSize, int branchId, int formType, int quarter, string updateItems, string deleteItems)
        {
            throw new NotSupportedException("GetUpdatedDeductionDetailsBulkUpdate (issue 5: Bulk update, export and download)");
        }

        public int GetUpdatedDeductionDetailsBulkUpdateCount(int branchId, int formType, int quarter, string updateItems, string deleteItems)
        {
            throw new NotSupportedException("GetUpdatedDeductionDetailsBulkUpdateCount (issue 5: Bulk update, export and download)");
        }

        public DataTable GetCorrNonEmployees_Simple(int branchId, int formType, int quarter, string prefix, int count)
        {
            throw new NotSupportedException("GetCorrNonEmployees_Simple (issue 5: Bulk update, export and download)");
        }

        public ImportExportForm24 ExportForm24_Correction(int branchId, int formType, int quarter, string deductionSerialNos, int status)
        {
            throw new NotSupportedException("ExportForm24_Correction (issue 5: Bulk update, export and download)");
        }

        public ImportExportForm26 ExportForm26(int branchId, int formType, int quarter, string deductionSerialNos, int status)
        {
            throw new NotSupportedException("ExportForm26 (issue 5: Bulk update, export and download)");
        }

        public ImportExportForm27 ExportForm27_Correction(int branchId, int formType, int quarter, string deductionSerialNos, int status)
        {
            throw new NotSupportedException("ExportForm27_Correction (issue 5: Bulk update, export and download)");
        }
    }
}
