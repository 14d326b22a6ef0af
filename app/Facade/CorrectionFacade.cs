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
    /// <summary>
    /// The correction of one filed statement: a branch, a form (1 = 24Q, 2 = 26Q, 3 = 27Q) and a
    /// quarter (1-4). Tables in db/schema.sql.
    /// </summary>
    public partial class CorrectionFacade
    {
        public CorrectionFacade()
        {
        }

        /// <summary>The parameters @branchId, @formId and @quarter of one statement, then the others given.</summary>
        private static NpgsqlParameter[] Statement(int branchId, int formType, int quarter, params NpgsqlParameter[] more)
        {
            return new[] { Db.Param("branchId", branchId), Db.Param("formId", formType), Db.Param("quarter", quarter) }.Concat(more).ToArray();
        }

        #region Opening the page

        /// <summary>True when the statement was filed (it has a batch header) with no deduction in it.</summary>
        public bool IsNilReturn(int branchId, int formType, int quarter)
        {
            return (bool)Db.Scalar(
                @"SELECT EXISTS (SELECT 1 FROM batch_header
                                  WHERE branch_id = @branchId AND form_id = @formId AND quarter = @quarter)
                     AND NOT EXISTS (SELECT 1 FROM filed_deduction
                                      WHERE branch_id = @branchId AND form_id = @formId AND quarter = @quarter)",
                Statement(branchId, formType, quarter));
        }

        /// <summary>The batch headers of the statement: the regular one and its corrections, oldest first.</summary>
        public List<eReturnBatchHeader> GetCorrDeductorDetails(int branchId, int formType, int quarter)
        {
            DataTable rows = Db.Query(
                @"SELECT correction_status, category_code, status_id, deductor_type_id
                    FROM batch_header
                   WHERE branch_id = @branchId AND form_id = @formId AND quarter = @quarter
                   ORDER BY batch_header_id",
                Statement(branchId, formType, quarter));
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
                Statement(branchId, formType, quarter));
            var challans = new List<eReturnChallan>();
            foreach (DataRow row in rows.Rows)
            {
                challans.Add(new eReturnChallan { ChallanSerialNo = (int)row["challan_serial_no"] });
            }
            return challans;
        }

        #endregion
    }
}
