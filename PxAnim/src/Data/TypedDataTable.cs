using System;
using System.Collections;
using System.Data;

namespace PxAnim.Data
{
    /// <summary>
    /// Base of the typed data sets' tables: rows of type TRow, indexed and enumerable.
    /// </summary>
    public class TypedDataTable<TRow> : DataTable, IEnumerable where TRow : DataRow
    {
        public TypedDataTable(string tableName) : base(tableName)
        {
        }

        /// <summary>
        /// Adds an auto-increment primary key column named ID.
        /// </summary>
        protected void AddIDColumn()
        {
            DataColumn id = Columns.Add("ID", typeof(int));
            id.AutoIncrement = true;
            id.AutoIncrementSeed = 1;
            PrimaryKey = new DataColumn[] { id };
        }

        public int Count
        {
            get { return Rows.Count; }
        }

        public TRow this[int index]
        {
            get { return (TRow)Rows[index]; }
        }

        /// <summary>
        /// Adds a row from values in column order; null leaves a column's default, such as the next ID.
        /// </summary>
        protected TRow AddRow(params object[] values)
        {
            TRow row = (TRow)NewRow();
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] != null) row[i] = values[i];
            }
            Rows.Add(row);
            return row;
        }

        public IEnumerator GetEnumerator()
        {
            return Rows.GetEnumerator();
        }

        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return (TRow)Activator.CreateInstance(typeof(TRow), builder);
        }
    }
}
