namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>The deductor's records: the data audit.</summary>
    public class DeductorFacade
    {
        public DeductorFacade()
        {
        }

        /// <summary>Writes an audit row: which entity the user changed in the branch, and how.</summary>
        public void SaveDataAudit(string entityName, int userId, string entityChanges, int branchId)
        {
            Db.Execute(
                @"INSERT INTO data_audit (entity_name, user_id, entity_changes, branch_id)
                  VALUES (@entityName, @userId, @entityChanges, @branchId)",
                Db.Param("entityName", entityName), Db.Param("userId", userId),
                Db.Param("entityChanges", entityChanges), Db.Param("branchId", branchId));
        }
    }
}
