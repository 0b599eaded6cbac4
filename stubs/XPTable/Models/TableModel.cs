// Stand-in for XPTable, written from Sneak Vault's callers only.
// Covers TableModel with its Rows and row Selection, and the Row and Cell types. Any change to a
// cell, a row list or the selection travels cell -> row -> model, whose Changed event the Table
// listens to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace XPTable.Models
{
    /// <summary>
    /// The rows a Table shows and which of them are selected.
    /// </summary>
    public class TableModel : Component
    {
        public TableModel()
        {
            Rows = new RowCollection(this);
            Selections = new Selection(this);
        }

        public RowCollection Rows { get; }

        public Selection Selections { get; }

        internal event EventHandler Changed;

        internal void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RowCollection : IEnumerable<Row>
    {
        private readonly List<Row> rows = new List<Row>();
        private readonly TableModel owner;

        internal RowCollection(TableModel owner)
        {
            this.owner = owner;
        }

        public int Count => rows.Count;

        public Row this[int index] => rows[index];

        public void Add(Row row)
        {
            row.Owner = owner;
            rows.Add(row);
            owner.OnChanged();
        }

        /// <summary>Removes the row and drops it from the selection.</summary>
        public void Remove(Row row)
        {
            if (rows.Remove(row))
            {
                row.Owner = null;
                owner.Selections.Remove(row);
                owner.OnChanged();
            }
        }

        internal int IndexOf(Row row) => rows.IndexOf(row);

        public IEnumerator<Row> GetEnumerator() => rows.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// The selected rows of a TableModel. Selection is always by whole row.
    /// </summary>
    public class Selection
    {
        private readonly HashSet<Row> rows = new HashSet<Row>();
        private readonly TableModel owner;

        internal Selection(TableModel owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Replaces the selection with the rows from startRow to endRow (either order), clamped to
        /// the existing rows; the column arguments are ignored. An empty range selects nothing.
        /// </summary>
        public void SelectCells(int startRow, int startColumn, int endRow, int endColumn)
        {
            rows.Clear();
            int last = Math.Min(owner.Rows.Count - 1, Math.Max(startRow, endRow));
            for (int i = Math.Max(0, Math.Min(startRow, endRow)); i <= last; i++)
            {
                rows.Add(owner.Rows[i]);
            }

            owner.OnChanged();
        }

        internal bool Contains(Row row) => rows.Contains(row);

        internal void Clear()
        {
            rows.Clear();
            owner.OnChanged();
        }

        internal void Toggle(Row row)
        {
            if (!rows.Remove(row))
            {
                rows.Add(row);
            }

            owner.OnChanged();
        }

        internal void Remove(Row row)
        {
            if (rows.Remove(row))
            {
                owner.OnChanged();
            }
        }
    }

    public class Row
    {
        public Row()
        {
            Cells = new CellCollection(this);
        }

        public CellCollection Cells { get; }

        public object Tag { get; set; }

        internal TableModel Owner { get; set; }

        internal void OnChanged()
        {
            Owner?.OnChanged();
        }
    }

    public class CellCollection
    {
        private readonly List<Cell> cells = new List<Cell>();
        private readonly Row owner;

        internal CellCollection(Row owner)
        {
            this.owner = owner;
        }

        public int Count => cells.Count;

        public Cell this[int index] => cells[index];

        public void AddRange(Cell[] items)
        {
            foreach (Cell cell in items)
            {
                cell.Owner = owner;
                cells.Add(cell);
            }

            owner.OnChanged();
        }
    }

    /// <summary>
    /// One cell: Text is what text columns show, Data is a value (a progress column's percentage,
    /// or any object the caller keeps with the cell).
    /// </summary>
    public class Cell
    {
        private string text;
        private object data;

        public Cell()
        {
        }

        public Cell(string text)
        {
            this.text = text;
        }

        public Cell(object data)
        {
            this.data = data;
        }

        public string Text
        {
            get { return text; }
            set { text = value; Owner?.OnChanged(); }
        }

        public object Data
        {
            get { return data; }
            set { data = value; Owner?.OnChanged(); }
        }

        internal Row Owner { get; set; }
    }
}
