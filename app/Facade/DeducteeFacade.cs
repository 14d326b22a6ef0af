using System;
using System.Collections.Generic;
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>The deductees of a branch.</summary>
    public class DeducteeFacade
    {
        public DeducteeFacade()
        {
        }

        public List<Employee> GetEmployees(int pageIndex, int pageSize, int branchId, string arg4, string arg5, bool arg6, string arg7)
        {
            throw new NotSupportedException("GetEmployees (issue 5: Bulk update, export and download)");
        }
    }
}
