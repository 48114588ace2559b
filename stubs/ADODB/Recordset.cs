// Stand-in for the ADODB recordset that the POS host's OpenRecordset hands back: a forward-only
// cursor over the rows of the store database's first result set. Only the members that the
// add-in and QSRulesInterface call are here.
using System;
using System.Data;

namespace ADODB
{
    public class Recordset
    {
        private readonly DataTable table;
        private int iRow;

        public Recordset(DataTable rows)
        {
            table = rows ?? new DataTable();
            Fields = new Fields(this);
        }

        public bool EOF { get { return table == null || iRow >= table.Rows.Count; } }

        public Fields Fields { get; private set; }

        public void MoveNext()
        {
            if (EOF) throw new InvalidOperationException("Either BOF or EOF is True.");
            iRow++;
        }

        public void Close()
        {
            iRow = table.Rows.Count;
        }

        internal object Value(int iColumn)
        {
            if (EOF) throw new InvalidOperationException("Either BOF or EOF is True.");
            return table.Rows[iRow][iColumn];
        }

        internal int Count { get { return table.Columns.Count; } }
    }

    public class Fields
    {
        private readonly Recordset rs;

        internal Fields(Recordset recordset)
        {
            rs = recordset;
        }

        public int Count { get { return rs.Count; } }

        public Field this[int iIndex]
        {
            get
            {
                if (iIndex < 0 || iIndex >= rs.Count) throw new IndexOutOfRangeException("Item cannot be found in the collection.");
                return new Field(rs, iIndex);
            }
        }
    }

    public class Field
    {
        private readonly Recordset rs;
        private readonly int iIndex;

        internal Field(Recordset recordset, int index)
        {
            rs = recordset;
            iIndex = index;
        }

        public object Value { get { return rs.Value(iIndex); } }
    }
}
