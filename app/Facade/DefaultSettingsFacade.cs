using System.Data;
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>The site's settings (table default_settings, one row).</summary>
    public class DefaultSettingsFacade
    {
        public DefaultSettingsFacade()
        {
        }

        /// <summary>The settings row, or null when there is none.</summary>
        public DefaultSettings GetDefaultSettings()
        {
            DataTable rows = Db.Query(
                @"SELECT round_off, allow_92a_92b
                    FROM default_settings
                   ORDER BY settings_id
                   LIMIT 1");
            if (rows.Rows.Count == 0)
            {
                return null;
            }
            return new DefaultSettings
            {
                RoundOff = (int)rows.Rows[0]["round_off"],
                Allow92A92B = (bool)rows.Rows[0]["allow_92a_92b"]
            };
        }
    }
}
