/*
 * Tests of the page's public helpers. ToDataTable turns a typed list into a table with one column
 * per property, unwrapping nullable types and storing nulls as DBNull. ConvertToRecordset maps
 * that table to an ADO Recordset with matching field types. GetDeductorTypeID reads the deductor
 * type of the form and quarter's first batch header. Close_File reports whether another handle
 * holds the file open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ADODB;
using Jalsano.Framework;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>The page's public calls: ToDataTable (the import also calls it), ConvertToRecordset, GetDeductorTypeID, Close_File.</summary>
    public class PublicCallsTests
    {
        /// <summary>
        /// Covers an int, a string, a nullable decimal, a DateTime and a bool, one of each type the
        /// conversions map.
        /// </summary>
        public class Item
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public decimal? Amount { get; set; }
            public DateTime When { get; set; }
            public bool Flag { get; set; }
        }

        [Fact]
        public void ListBecomesTableAndRecordset()
        {
            using (var b = new TestBranch())
            {
                Site.Open(new Opening { Branch = b.Id }, p =>
                {
                    var when = new DateTime(2023, 5, 15);
                    DataTable table = Correction_Deduction.ToDataTable(new List<Item>
                    {
                        new Item { Id = 1, Name = "a", Amount = 2.5m, When = when, Flag = true },
                        new Item { Id = 2, Name = null, Amount = null, When = when.AddDays(1) }
                    });
                    // Amount appears as Decimal, not Nullable, so nullable properties are
                    // unwrapped to their underlying type.
                    Assert.Equal(new[] { "Id|Int32", "Name|String", "Amount|Decimal", "When|DateTime", "Flag|Boolean" },
                        table.Columns.Cast<DataColumn>().Select(c => c.ColumnName + "|" + c.DataType.Name));
                    Assert.Equal(2, table.Rows.Count);
                    Assert.Equal(DBNull.Value, table.Rows[1]["Amount"]);

                    Recordset records = Correction_Deduction.ConvertToRecordset(table);
                    // Strings map to adVarChar, and decimals map to adCurrency rather than a
                    // decimal type.
                    Assert.Equal(new[] { "Id|adInteger", "Name|adVarChar", "Amount|adCurrency", "When|adDate", "Flag|adBoolean" },
                        Enumerable.Range(0, records.Fields.Count).Select(i => records.Fields[i].Name + "|" + records.Fields[i].Type));
                    Assert.Equal(2, records.RecordCount);
                    // AbsolutePosition is 1-based, so 1 is the first record.
                    records.AbsolutePosition = 1;
                    Assert.Equal(new object[] { 1, "a", 2.5m, when, true }, Enumerable.Range(0, 5).Select(i => records.Fields[i].Value));
                    records.AbsolutePosition = 2;
                    // Null Name and Amount come through as DBNull, and the unset Flag is false.
                    Assert.Equal(new object[] { 2, DBNull.Value, DBNull.Value, when.AddDays(1), false }, Enumerable.Range(0, 5).Select(i => records.Fields[i].Value));
                });
            }
        }

        [Fact]
        public void DeductorTypeAndOpenFile()
        {
            using (var b = new TestBranch())
            {
                int first = b.AddBatchHeader(FormType.Form27, Quarter.Quarter2);
                int second = b.AddBatchHeader(FormType.Form27, Quarter.Quarter2, CorrectionStatus.Update);
                // The first header gets deductor type 3 and the later Update header gets 5, so the
                // expected 3 shows the first header is used.
                Db.Exec("UPDATE batch_header SET deductor_type_id = CASE batch_header_id WHEN @p0 THEN 3 ELSE 5 END WHERE batch_header_id IN (@p0, @p1)", first, second);
                // The branch id in the name keeps the temp file distinct between runs.
                string file = Path.Combine(Path.GetTempPath(), "close-file-" + b.Id + ".txt");
                try
                {
                    Site.Open(new Opening { Branch = b.Id, Form = FormType.Form27, Quarter = Quarter.Quarter2 }, p =>
                    {
                        Assert.Equal(3, p.GetDeductorTypeID());

                        // An absent file yields false and is left created on disk.
                        Assert.False(p.Close_File(file));
                        Assert.True(File.Exists(file));
                        using (File.Open(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                            Assert.True(p.Close_File(file));
                        Assert.False(p.Close_File(file));
                    });
                }
                finally
                {
                    // Deleted in finally so the temp file is removed even when an assertion fails.
                    File.Delete(file);
                }
            }
        }
    }
}
