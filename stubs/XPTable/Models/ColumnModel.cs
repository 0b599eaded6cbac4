// Stand-in for XPTable, written from Sneak Vault's callers only.
// Covers ColumnModel, its Columns collection and the Column, TextColumn and ProgressBarColumn
// types, including how each column kind draws its cells.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace XPTable.Models
{
    /// <summary>
    /// The ordered set of columns a Table shows. A change to any column raises Changed.
    /// </summary>
    public class ColumnModel : Component
    {
        public ColumnModel()
        {
            Columns = new ColumnCollection(this);
        }

        public ColumnCollection Columns { get; }

        internal event EventHandler Changed;

        internal void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ColumnCollection
    {
        private readonly List<Column> columns = new List<Column>();
        private readonly ColumnModel owner;

        internal ColumnCollection(ColumnModel owner)
        {
            this.owner = owner;
        }

        public int Count => columns.Count;

        public Column this[int index] => columns[index];

        public void AddRange(Column[] items)
        {
            foreach (Column column in items)
            {
                column.Owner = owner;
                columns.Add(column);
            }

            owner.OnChanged();
        }
    }

    /// <summary>
    /// A column header (Text, Width) plus the way its cells are drawn.
    /// </summary>
    public abstract class Column
    {
        internal const TextFormatFlags TextFlags = TextFormatFlags.Left | TextFormatFlags.VerticalCenter
            | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;

        private string text;
        private int width = 75;

        public string Text
        {
            get { return text; }
            set { text = value; Owner?.OnChanged(); }
        }

        /// <summary>Stored only: the stand-in has no cell editing.</summary>
        public bool Editable { get; set; } = true;

        public int Width
        {
            get { return width; }
            set { width = Math.Max(0, value); Owner?.OnChanged(); }
        }

        internal ColumnModel Owner { get; set; }

        internal abstract void DrawCell(Graphics g, Rectangle bounds, Cell cell, Font font, Color foreColor);
    }

    /// <summary>
    /// Shows the cell's Text (or its Data as text when Text is null).
    /// </summary>
    public class TextColumn : Column
    {
        internal override void DrawCell(Graphics g, Rectangle bounds, Cell cell, Font font, Color foreColor)
        {
            string s = cell == null ? null : (cell.Text ?? cell.Data?.ToString());
            if (!string.IsNullOrEmpty(s))
            {
                TextRenderer.DrawText(g, s, font, Rectangle.Inflate(bounds, -3, 0), foreColor, TextFlags);
            }
        }
    }

    /// <summary>
    /// Shows the cell's Data, a percentage 0..100, as a bar with the percentage written on it.
    /// </summary>
    public class ProgressBarColumn : Column
    {
        private static readonly Color BarColor = Color.FromArgb(80, 180, 80);

        internal override void DrawCell(Graphics g, Rectangle bounds, Cell cell, Font font, Color foreColor)
        {
            Rectangle bar = Rectangle.Inflate(bounds, -2, -2);
            if (bar.Width <= 2 || bar.Height <= 2)
            {
                return;
            }

            int percent = Percent(cell == null ? null : cell.Data);
            g.FillRectangle(SystemBrushes.Window, bar);
            using (var brush = new SolidBrush(BarColor))
            {
                g.FillRectangle(brush, bar.X, bar.Y, bar.Width * percent / 100, bar.Height);
            }

            g.DrawRectangle(SystemPens.ControlDark, bar.X, bar.Y, bar.Width - 1, bar.Height - 1);
            // The bar has its own background, so the text ignores the row's (selection) colour.
            TextRenderer.DrawText(g, percent + "%", font, bar, SystemColors.ControlText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
        }

        private static int Percent(object data)
        {
            try
            {
                return data == null ? 0 : Math.Max(0, Math.Min(100, Convert.ToInt32(data)));
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return 0;
            }
        }
    }
}
