// Stand-in for XPTable, written from Sneak Vault's callers only.
// Covers GradientHeaderRenderer: draws one column header cell with a vertical gradient.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace XPTable.Renderers
{
    /// <summary>
    /// Draws column headers as a light-to-control-colour vertical gradient with a separator line.
    /// </summary>
    public class GradientHeaderRenderer
    {
        private const TextFormatFlags TextFlags = TextFormatFlags.Left | TextFormatFlags.VerticalCenter
            | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;

        internal void DrawHeader(Graphics g, Rectangle bounds, string text, Font font, Color foreColor)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }

            using (var brush = new LinearGradientBrush(bounds, SystemColors.ControlLightLight, SystemColors.Control, LinearGradientMode.Vertical))
            {
                g.FillRectangle(brush, bounds);
            }

            g.DrawLine(SystemPens.ControlDark, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
            g.DrawLine(SystemPens.ControlDark, bounds.Right - 1, bounds.Top + 3, bounds.Right - 1, bounds.Bottom - 4);
            if (!string.IsNullOrEmpty(text))
            {
                TextRenderer.DrawText(g, text, font, Rectangle.Inflate(bounds, -4, 0), foreColor, TextFlags);
            }
        }
    }
}
