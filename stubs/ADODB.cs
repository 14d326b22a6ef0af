// STAND-IN for the ADODB COM library (ActiveX Data Objects), which doesn't exist off Windows.
// An in-memory, disconnected Recordset: fields are appended, the recordset is opened, rows are added and
// their values set and read back through Fields, on the current row.
using System;
using System.Collections.Generic;

namespace ADODB
{
    public enum CursorLocationEnum { adUseClient = 3 }

    public enum CursorTypeEnum { adOpenStatic = 3 }

    public enum LockTypeEnum { adLockOptimistic = 3 }

    public enum FieldAttributeEnum { adFldUnspecified = -1, adFldIsNullable = 0x20 }

    public enum DataTypeEnum
    {
        adSmallInt = 2, adInteger = 3, adSingle = 4, adDouble = 5, adCurrency = 6, adDate = 7, adBoolean = 11,
        adTinyInt = 16, adUnsignedTinyInt = 17, adUnsignedSmallInt = 18, adUnsignedInt = 19, adBigInt = 20,
        adUnsignedBigInt = 21, adChar = 129, adVarChar = 200,
    }

    public class Recordset
    {
        private readonly List<object[]> rows = new List<object[]>();
        private bool open;

        public Recordset()
        {
            Fields = new Fields(this);
        }

        public CursorLocationEnum CursorLocation { get; set; }

        public Fields Fields { get; private set; }

        public int RecordCount
        {
            get { return rows.Count; }
        }

        /// <summary>The 1-based number of the current row.</summary>
        public int AbsolutePosition { get; set; }

        public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options)
        {
            open = true;
        }

        /// <summary>
        /// FieldList and Values are ignored here, so each field of the new row starts null; in ADO,
        /// AddNew given them sets those fields on the new record.
        /// </summary>
        public void AddNew(object FieldList, object Values)
        {
            if (!open)
                throw new InvalidOperationException("The recordset is not open.");
            rows.Add(new object[Fields.Count]);
            AbsolutePosition = rows.Count;
        }

        internal bool IsOpen
        {
            get { return open; }
        }

        internal object[] CurrentRow
        {
            get
            {
                if (AbsolutePosition < 1 || AbsolutePosition > rows.Count)
                    throw new InvalidOperationException("There is no current record.");
                return rows[AbsolutePosition - 1];
            }
        }
    }

    public class Fields
    {
        private readonly Recordset recordset;
        private readonly List<Field> fields = new List<Field>();

        internal Fields(Recordset recordset)
        {
            this.recordset = recordset;
        }

        public int Count
        {
            get { return fields.Count; }
        }

        /// <summary>
        /// DefinedSize, Attrib and FieldValue are ignored here; in ADO they give the field its size
        /// and attributes.
        /// </summary>
        public void Append(string Name, DataTypeEnum Type, int DefinedSize, FieldAttributeEnum Attrib, object FieldValue)
        {
            if (recordset.IsOpen)
                throw new InvalidOperationException("Fields can't be appended to an open recordset.");
            fields.Add(new Field(recordset, fields.Count, Name, Type));
        }

        /// <summary>A field by its position or by its name.</summary>
        public Field this[object Index]
        {
            // A name that no field has gives null here, unlike ADO, which raises an error that the
            // item can't be found in the collection.
            get { return Index is string ? fields.Find(f => f.Name == (string)Index) : fields[Convert.ToInt32(Index)]; }
        }
    }

    public class Field
    {
        private readonly Recordset recordset;
        private readonly int ordinal;

        internal Field(Recordset recordset, int ordinal, string name, DataTypeEnum type)
        {
            this.recordset = recordset;
            this.ordinal = ordinal;
            Name = name;
            Type = type;
        }

        public string Name { get; private set; }

        public DataTypeEnum Type { get; private set; }

        /// <summary>The value of this field on the current row.</summary>
        public object Value
        {
            get { return recordset.CurrentRow[ordinal]; }
            set { recordset.CurrentRow[ordinal] = value; }
        }
    }
}
