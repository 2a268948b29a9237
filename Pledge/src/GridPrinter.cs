/*
 * Lays out rows of text as a ruled table on printed pages and carries its place from one page to
 * the next. A subclass turns its grid into header strings and rows of cell text once, at
 * construction. It then calls PrintPage once for each page the PrintDocument asks for and passes
 * the result on as whether more pages follow. _row, _page and _endNoteDone persist between those
 * calls, so an instance prints one run from the start and a new one is needed to print again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Pledge
{
    /// <summary>
    /// Prints a table of text page by page inside the document's margins: a header row on each
    /// page, the rows that fit, and the end note after the last row.
    /// </summary>
    public abstract class GridPrinter
    {
        private PrintDocument _document;
        private Font _font;
        private string[] _headers;
        private List<string[]> _rows;
        /// <summary>
        /// Index of the next row to print; PrintPage advances it and nothing resets it.
        /// </summary>
        private int _row;
        private int _page;
        private bool _endNoteDone;
        private string _endNote;

        protected GridPrinter(PrintDocument document, Font font, string[] headers, List<string[]> rows)
        {
            _document = document;
            _font = font;
            _headers = headers;
            _rows = rows;
        }

        /// <summary>Printed after the last row.</summary>
        public string EndNote
        {
            get { return _endNote; }
            set { _endNote = value; }
        }

        /// <summary>Draws the next page; true while pages remain.</summary>
        protected bool PrintPage(Graphics g, bool center, string title, Font titleFont, Color titleColor, bool paging)
        {
            // Everything is drawn in points, the page's hundredths of an inch times 0.72, so that
            // text and lines share one scale on every printing system.
            PageSettings page = _document.DefaultPageSettings;
            g.PageUnit = GraphicsUnit.Point;
            // A one-inch margin of 100 becomes 72 points.
            RectangleF area = new RectangleF(page.Margins.Left * 0.72f, page.Margins.Top * 0.72f,
                (page.Bounds.Width - page.Margins.Left - page.Margins.Right) * 0.72f,
                (page.Bounds.Height - page.Margins.Top - page.Margins.Bottom) * 0.72f);
            float lineHeight = _font.GetHeight(g) * 1.2f;
            float y = area.Top;
            _page++;
            if (title != null)
            {
                g.DrawString(title, titleFont, new SolidBrush(titleColor), area.Left, y);
                y += titleFont.GetHeight(g) * 1.5f;
            }
            if (paging)
                g.DrawString("Page " + _page, _font, Brushes.Black, area.Left, area.Bottom - lineHeight);

            float[] widths = ColumnWidths(g, area.Width);
            float left = area.Left;
            if (center)
            {
                float total = 0;
                foreach (float w in widths)
                    total += w;
                // Centering shifts the table right by half the unused width.
                left += (area.Width - total) / 2;
            }
            // The header row is drawn only while rows remain, so a page that carries only the end
            // note has no header.
            if (_row < _rows.Count)
            {
                DrawRow(g, _headers, widths, left, y, lineHeight, true);
                y += lineHeight;
            }
            // A row is drawn only if it ends at least one line above the area's bottom.
            for (; _row < _rows.Count && y + lineHeight <= area.Bottom - lineHeight; _row++, y += lineHeight)
                DrawRow(g, _rows[_row], widths, left, y, lineHeight, false);
            if (_row < _rows.Count)
                return true;
            if (_endNote != null && !_endNoteDone)
            {
                // With less than two lines left, the note moves to the next page. It is drawn
                // anyway when little more than the top of this page is used, since a new page
                // would give it no more room.
                if (y + 2 * lineHeight > area.Bottom && y > area.Top + lineHeight * 2)
                    return true;
                g.DrawString(_endNote, _font, Brushes.Black, left, y + lineHeight / 2);
                _endNoteDone = true;
            }
            return false;
        }

        private float[] ColumnWidths(Graphics g, float available)
        {
            // Every page measures all the rows again, so each page gets the same column widths.
            float[] widths = new float[_headers.Length];
            float total = 0;
            for (int c = 0; c < widths.Length; c++)
            {
                widths[c] = g.MeasureString(_headers[c], _font).Width;
                foreach (string[] row in _rows)
                    widths[c] = Math.Max(widths[c], g.MeasureString(row[c], _font).Width);
                // Adds 10 points of padding, and when the total is too wide all columns shrink by
                // the same factor. Widths of 110 and 210 in 240 points scale by 0.75 to 82.5 and
                // 157.5.
                widths[c] += 10;
                total += widths[c];
            }
            if (total > available)
                for (int c = 0; c < widths.Length; c++)
                    widths[c] *= available / total;
            return widths;
        }

        private void DrawRow(Graphics g, string[] cells, float[] widths, float x, float y, float height, bool header)
        {
            Font font = header ? new Font(_font, FontStyle.Bold) : _font;
            // Widths are indexed by cell position, so each row needs at least as many cells as
            // there are headers, as both subclasses build them.
            for (int c = 0; c < cells.Length; c++)
            {
                g.DrawRectangle(Pens.Black, x, y, widths[c], height);
                // Text starts 4 points in and a tenth of the row height down, inside its box.
                g.DrawString(cells[c], font, Brushes.Black, x + 4, y + height / 10);
                x += widths[c];
            }
        }

        /// <summary>Text for one cell: dates without the time.</summary>
        protected static string CellText(object value)
        {
            if (value is DateTime)
                return ((DateTime)value).ToShortDateString();
            // Other values use ToString, and a null value prints as empty text.
            return value == null ? "" : value.ToString();
        }
    }

    /// <summary>Prints the rows a DataGrid is bound to.</summary>
    public class PrinterClass : GridPrinter
    {
        public PrinterClass(PrintDocument document, DataGrid grid)
            : base(document, grid.Font, Headers(grid), Rows(grid)) { }

        private static CurrencyManager Source(DataGrid grid)
        {
            // The grid's binding context gives the CurrencyManager for its DataSource and
            // DataMember, whose item properties are the list's columns.
            return (CurrencyManager)grid.BindingContext[grid.DataSource, grid.DataMember];
        }

        private static string[] Headers(DataGrid grid)
        {
            PropertyDescriptorCollection columns = Source(grid).GetItemProperties();
            string[] headers = new string[columns.Count];
            for (int c = 0; c < columns.Count; c++)
                headers[c] = columns[c].DisplayName;
            return headers;
        }

        private static List<string[]> Rows(DataGrid grid)
        {
            CurrencyManager source = Source(grid);
            PropertyDescriptorCollection columns = source.GetItemProperties();
            List<string[]> rows = new List<string[]>();
            // Rows are copied as text here, so later changes to the grid don't reach the printout.
            foreach (object item in source.List)
            {
                string[] row = new string[columns.Count];
                for (int c = 0; c < columns.Count; c++)
                    row[c] = CellText(columns[c].GetValue(item));
                rows.Add(row);
            }
            return rows;
        }

        public bool Print(Graphics g)
        {
            // No centering, title or page numbers; the colour goes unused when there is no title.
            return PrintPage(g, false, null, null, Color.Black, false);
        }
    }

    /// <summary>Prints the visible columns and rows of a DataGridView as it shows them.</summary>
    public class DataGridViewPrinter : GridPrinter
    {
        private bool _centerOnPage;
        private string _title;
        private Font _titleFont;
        private Color _titleColor;
        private bool _withPaging;

        public DataGridViewPrinter(DataGridView grid, PrintDocument document, bool centerOnPage,
            bool withTitle, string title, Font titleFont, Color titleColor, bool withPaging)
            : base(document, grid.Font, Headers(grid), Rows(grid))
        {
            _centerOnPage = centerOnPage;
            _title = withTitle ? title : null;
            _titleFont = titleFont;
            _titleColor = titleColor;
            _withPaging = withPaging;
        }

        private static string[] Headers(DataGridView grid)
        {
            List<string> headers = new List<string>();
            // Columns are taken in the Columns collection's order, with hidden ones left out. Rows
            // applies the same test, so the cells line up with the headers.
            foreach (DataGridViewColumn column in grid.Columns)
                if (column.Visible)
                    headers.Add(column.HeaderText);
            return headers.ToArray();
        }

        private static List<string[]> Rows(DataGridView grid)
        {
            List<string[]> rows = new List<string[]>();
            foreach (DataGridViewRow row in grid.Rows)
            {
                // Skips the blank row for new entries that the grid shows at the end.
                if (row.IsNewRow)
                    continue;
                List<string> cells = new List<string>();
                foreach (DataGridViewColumn column in grid.Columns)
                    if (column.Visible)
                        cells.Add(CellText(row.Cells[column.Index].FormattedValue));
                rows.Add(cells.ToArray());
            }
            return rows;
        }

        public bool DrawDataGridView(Graphics g)
        {
            return PrintPage(g, _centerOnPage, _title, _titleFont, _titleColor, _withPaging);
        }
    }
}
