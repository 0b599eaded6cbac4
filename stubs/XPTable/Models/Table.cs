// Stand-in for XPTable, written from Sneak Vault's callers only.
// Covers the Table control: owner-drawn header and rows (alternating colour, selection
// highlight, progress cells), row selection by mouse and code, a vertical scroll bar, and a
// repaint whenever its models change, marshalled to the UI thread when needed.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using XPTable.Renderers;

namespace XPTable.Models
{
    /// <summary>
    /// Shows the rows of a TableModel under the columns of a ColumnModel.
    /// </summary>
    public class Table : Control, ISupportInitialize
    {
        private static readonly GradientHeaderRenderer DefaultHeaderRenderer = new GradientHeaderRenderer();
        /// <summary>
        /// The stub keeps only a vertical scroll bar, so columns wider than the view are clipped at
        /// its right edge; XPTable also offers a horizontal scroll bar.
        /// </summary>
        private readonly VScrollBar scrollBar = new VScrollBar();
        private ColumnModel columnModel;
        private TableModel tableModel;
        private Color alternatingRowColor = Color.Empty;
        private BorderStyle borderStyle;
        private bool fullRowSelect;
        private bool hideSelection = true;
        private bool initializing;
        private int repaintPending;
        private Row anchor;

        public Table()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw
                | ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, true);
            DoubleBuffered = true;
            scrollBar.Dock = DockStyle.Right;
            scrollBar.Visible = false;
            scrollBar.ValueChanged += (s, e) => Invalidate();
            GotFocus += (s, e) => Invalidate();
            LostFocus += (s, e) => Invalidate();
            Controls.Add(scrollBar);
            BorderStyle = BorderStyle.Fixed3D;
        }

        public Color AlternatingRowColor
        {
            get { return alternatingRowColor; }
            set { alternatingRowColor = value; Invalidate(); }
        }

        public BorderStyle BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                // The padding keeps the docked scroll bar inside the border.
                Padding = new Padding(value == BorderStyle.None ? 0 : value == BorderStyle.FixedSingle ? 1 : 2);
                Invalidate();
            }
        }

        public bool FullRowSelect
        {
            get { return fullRowSelect; }
            set { fullRowSelect = value; Invalidate(); }
        }

        /// <summary>When true, the selection is not drawn while the table does not have focus.</summary>
        public bool HideSelection
        {
            get { return hideSelection; }
            set { hideSelection = value; Invalidate(); }
        }

        public bool MultiSelect { get; set; }

        public GradientHeaderRenderer HeaderRenderer { get; set; }

        public ColumnModel ColumnModel
        {
            get { return columnModel; }
            set
            {
                if (columnModel != null)
                {
                    columnModel.Changed -= OnModelChanged;
                }

                columnModel = value;
                if (columnModel != null)
                {
                    columnModel.Changed += OnModelChanged;
                }

                OnModelChanged(this, EventArgs.Empty);
            }
        }

        public TableModel TableModel
        {
            get { return tableModel; }
            set
            {
                if (tableModel != null)
                {
                    tableModel.Changed -= OnModelChanged;
                }

                tableModel = value;
                anchor = null;
                if (tableModel != null)
                {
                    tableModel.Changed += OnModelChanged;
                }

                OnModelChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Indices of the selected rows, ascending.</summary>
        public int[] SelectedIndicies
        {
            get
            {
                var result = new List<int>();
                for (int i = 0; tableModel != null && i < tableModel.Rows.Count; i++)
                {
                    if (tableModel.Selections.Contains(tableModel.Rows[i]))
                    {
                        result.Add(i);
                    }
                }

                return result.ToArray();
            }
        }

        private int HeaderHeight => Font.Height + 8;

        private int RowHeight => Font.Height + 6;

        private int TopRow => scrollBar.Visible ? scrollBar.Value : 0;

        private int RowCount => tableModel == null ? 0 : tableModel.Rows.Count;

        private Rectangle ContentBounds
        {
            get
            {
                Rectangle r = ClientRectangle;
                r.Inflate(-Padding.Left, -Padding.Top);
                r.Width -= scrollBar.Visible ? scrollBar.Width : 0;
                return r;
            }
        }

        public void BeginInit()
        {
            initializing = true;
        }

        public void EndInit()
        {
            initializing = false;
            RefreshView();
        }

        private void OnModelChanged(object sender, EventArgs e)
        {
            if (initializing || IsDisposed)
            {
                return;
            }

            if (!InvokeRequired)
            {
                RefreshView();
            }
            else if (IsHandleCreated && Interlocked.Exchange(ref repaintPending, 1) == 0)
            {
                try
                {
                    BeginInvoke(new MethodInvoker(RefreshView));
                }
                catch (InvalidOperationException)
                {
                    // The handle went away in between; there is nothing left to paint.
                    repaintPending = 0;
                }
            }
        }

        private void RefreshView()
        {
            repaintPending = 0;
            UpdateScrollBar();
            Invalidate();
        }

        private void UpdateScrollBar()
        {
            int visible = Math.Max(1, (ClientSize.Height - 2 * Padding.Top - HeaderHeight) / RowHeight);
            bool needed = RowCount > visible;
            if (needed)
            {
                scrollBar.Maximum = RowCount - 1;
                scrollBar.LargeChange = visible;
                scrollBar.Value = Math.Min(scrollBar.Value, RowCount - visible);
            }
            else
            {
                scrollBar.Value = 0;
            }

            scrollBar.Visible = needed;
        }

        private int RowAt(Point p)
        {
            Rectangle content = ContentBounds;
            if (!content.Contains(p) || p.Y < content.Top + HeaderHeight)
            {
                return -1;
            }

            int index = TopRow + (p.Y - content.Top - HeaderHeight) / RowHeight;
            return index < RowCount ? index : -1;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (tableModel == null)
            {
                return;
            }

            int index = RowAt(e.Location);
            Row row = index >= 0 ? tableModel.Rows[index] : null;
            Selection selection = tableModel.Selections;
            if (e.Button == MouseButtons.Right)
            {
                // The inherited ContextMenuStrip then opens on the row now selected.
                if (row != null && !selection.Contains(row))
                {
                    selection.SelectCells(index, 0, index, 0);
                    anchor = row;
                }

                return;
            }

            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            bool control = MultiSelect && (ModifierKeys & Keys.Control) != 0;
            int anchorIndex = anchor == null ? -1 : tableModel.Rows.IndexOf(anchor);
            bool shift = MultiSelect && (ModifierKeys & Keys.Shift) != 0 && anchorIndex >= 0;
            if (row == null)
            {
                if (!control && !shift && e.Y >= ContentBounds.Top + HeaderHeight)
                {
                    selection.Clear();
                }
            }
            else if (shift)
            {
                selection.SelectCells(anchorIndex, 0, index, 0);
            }
            else if (control)
            {
                selection.Toggle(row);
                anchor = row;
            }
            else
            {
                selection.SelectCells(index, 0, index, 0);
                anchor = row;
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (scrollBar.Visible)
            {
                int max = scrollBar.Maximum - scrollBar.LargeChange + 1;
                scrollBar.Value = Math.Max(0, Math.Min(max, scrollBar.Value - Math.Sign(e.Delta) * 3));
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollBar();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle content = ContentBounds;
            g.SetClip(content);
            GradientHeaderRenderer header = HeaderRenderer ?? DefaultHeaderRenderer;
            int columns = columnModel == null ? 0 : columnModel.Columns.Count;
            int x = content.Left;
            for (int c = 0; c < columns; c++)
            {
                Column column = columnModel.Columns[c];
                header.DrawHeader(g, new Rectangle(x, content.Top, column.Width, HeaderHeight), column.Text, Font, ForeColor);
                x += column.Width;
            }

            header.DrawHeader(g, new Rectangle(x, content.Top, content.Right - x, HeaderHeight), null, Font, ForeColor);
            bool showSelection = !hideSelection || Focused;
            int y = content.Top + HeaderHeight;
            for (int i = TopRow; i < RowCount && y < content.Bottom; i++, y += RowHeight)
            {
                Row row = tableModel.Rows[i];
                var rowBounds = new Rectangle(content.Left, y, content.Width, RowHeight);
                if (i % 2 == 1 && alternatingRowColor.A > 0)
                {
                    using (var brush = new SolidBrush(alternatingRowColor))
                    {
                        g.FillRectangle(brush, rowBounds);
                    }
                }

                bool selected = showSelection && tableModel.Selections.Contains(row);
                if (selected)
                {
                    int firstWidth = columns > 0 ? columnModel.Columns[0].Width : content.Width;
                    g.FillRectangle(SystemBrushes.Highlight, fullRowSelect ? rowBounds : new Rectangle(content.Left, y, firstWidth, RowHeight));
                }

                x = content.Left;
                for (int c = 0; c < columns && x < content.Right; c++)
                {
                    Column column = columnModel.Columns[c];
                    Cell cell = c < row.Cells.Count ? row.Cells[c] : null;
                    Color fore = selected && (fullRowSelect || c == 0) ? SystemColors.HighlightText : ForeColor;
                    column.DrawCell(g, new Rectangle(x, y, column.Width, RowHeight), cell, Font, fore);
                    x += column.Width;
                }
            }

            g.ResetClip();
            if (borderStyle == BorderStyle.FixedSingle)
            {
                ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }
            else if (borderStyle == BorderStyle.Fixed3D)
            {
                ControlPaint.DrawBorder3D(g, ClientRectangle, Border3DStyle.Sunken);
            }
        }
    }
}
