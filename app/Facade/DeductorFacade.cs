using System;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>The deductor's records: the data audit.</summary>
    public class DeductorFacade
    {
        public DeductorFacade()
        {
        }

        public void SaveDataAudit(string entityName, int userId, string entityChanges, int branchId)
        {
            throw new NotSupportedException("SaveDataAudit (issue 4: Correct, save and remove deductions)");
        }
    }
}
