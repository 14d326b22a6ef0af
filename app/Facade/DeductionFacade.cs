using System.Collections.Generic;
using System.Data;
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>The lookup lists of a deduction: sections, countries, natures of remittance.</summary>
    public class DeductionFacade
    {
        public DeductionFacade()
        {
        }

        /// <summary>Columns COUNTRYNAME (string) and COUNTRYCODE (int), by name.</summary>
        public DataTable GetCountries()
        {
            return Db.Query(
                @"SELECT country_name AS ""COUNTRYNAME"", country_code AS ""COUNTRYCODE""
                    FROM country
                   ORDER BY country_name");
        }

        /// <summary>Columns PARTICULARS (string) and ID (int), by ID.</summary>
        public DataTable GetRemittances()
        {
            return Db.Query(
                @"SELECT particulars AS ""PARTICULARS"", remittance_id AS ""ID""
                    FROM remittance
                   ORDER BY remittance_id");
        }

        /// <summary>
        /// Every section of the form, as the search's section list and the export's section sheet
        /// need them (the export drops the old "194I" itself); the branch and the quarter do not
        /// narrow the list.
        /// </summary>
        public List<TaxSections> GetTaxSections(int branchId, int formType, int quarter)
        {
            return SectionsOfForm(formType);
        }

        /// <summary>The sections of a form (1 = 24Q, 2 = 26Q, 3 = 27Q) by section id.</summary>
        internal static List<TaxSections> SectionsOfForm(int formId)
        {
            DataTable rows = Db.Query(
                @"SELECT section_id, section_name, tax_name, short_desc, description
                    FROM tax_section
                   WHERE form_id = @formId
                   ORDER BY section_id",
                Db.Param("formId", formId));
            var sections = new List<TaxSections>();
            foreach (DataRow row in rows.Rows)
            {
                sections.Add(new TaxSections
                {
                    SectionId = (int)row["section_id"],
                    SectionName = (string)row["section_name"],
                    TaxName = (string)row["tax_name"],
                    ShortDesc = (string)row["short_desc"],
                    Description = (string)row["description"]
                });
            }
            return sections;
        }
    }
}
