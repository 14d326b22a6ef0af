using System;
using System.Collections.Generic;
using System.Data;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    // bulk update, export and download (issue 5)
    public partial class CorrectionFacade
    {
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
