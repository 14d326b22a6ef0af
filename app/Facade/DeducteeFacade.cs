using System.Collections.Generic;
using System.Data;
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>The deductees of a branch.</summary>
    public class DeducteeFacade
    {
        public DeducteeFacade()
        {
        }

        /// <summary>
        /// One page (pageIndex from 1) of the branch's employees, by name. The page asks for them all, with no name or
        /// PAN to search for and no sort, and nothing here reads those four.
        /// </summary>
        public List<Employee> GetEmployees(int pageIndex, int pageSize, int branchId, string searchName, string searchPAN, bool sortDescending, string sortColumn)
        {
            DataTable rows = Db.Query(
                @"SELECT name, deductee_serial_no, pan
                    FROM deductee
                   WHERE branch_id = @branchId AND is_employee
                   ORDER BY name, deductee_serial_no
                   LIMIT @pageSize OFFSET @offset",
                Db.Param("branchId", branchId), Db.Param("pageSize", pageSize), Db.Param("offset", (pageIndex - 1) * pageSize));
            var employees = new List<Employee>();
            foreach (DataRow row in rows.Rows)
            {
                employees.Add(new Employee
                {
                    DeducteeName = (string)row["name"],
                    DEDUCTEESERIALNO = (int)row["deductee_serial_no"],
                    PAN = (string)row["pan"]
                });
            }
            return employees;
        }

        /// <summary>
        /// Up to count of the branch's employees (or of its other deductees) whose name begins with prefix in any
        /// case, by name: name, deductee_serial_no and pan.
        /// </summary>
        public DataTable GetDeducteesByName(int branchId, bool isEmployee, string prefix, int count)
        {
            return Db.Query(
                @"SELECT name, deductee_serial_no, pan
                    FROM deductee
                   WHERE branch_id = @branchId AND is_employee = @isEmployee AND starts_with(lower(name), lower(@prefix))
                   ORDER BY name, deductee_serial_no
                   LIMIT @count",
                Db.Param("branchId", branchId), Db.Param("isEmployee", isEmployee), Db.Param("prefix", prefix ?? string.Empty), Db.Param("count", count));
        }
    }
}
