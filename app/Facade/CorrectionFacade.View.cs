using System;
using System.Collections.Generic;
using System.Data;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    // view existing deductions and mark them (issue 3)
    public partial class CorrectionFacade
    {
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

        /// <summary>
        /// The serial numbers of the deductions that the correction holds, ascending. Written in issue 5 because
        /// both bulk loaders call it; issue 3's version replaces it.
        /// </summary>
        public List<int> GetUpdatedDeductionSlNosList(int branchId, int formType, int quarter)
        {
            DataTable rows = Db.Query(
                @"SELECT deduction_serial_no
                    FROM correction_deduction
                   WHERE branch_id = @branchId AND form_id = @formId AND quarter = @quarter
                   ORDER BY deduction_serial_no",
                Db.Param("branchId", branchId), Db.Param("formId", formType), Db.Param("quarter", quarter));
            var serialNos = new List<int>();
            foreach (DataRow row in rows.Rows)
            {
                serialNos.Add((int)row["deduction_serial_no"]);
            }
            return serialNos;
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
    }
}
