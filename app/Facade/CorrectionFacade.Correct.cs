using System;
using System.Collections.Generic;
using System.Data;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    // correct, save and remove deductions (issue 4)
    public partial class CorrectionFacade
    {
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
    }
}
