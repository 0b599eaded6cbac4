/*
 * Implementers expose a Windows Forms ToolStrip through a single read-only property.
 */
using System.Windows.Forms;

namespace SneakVault.UI
{
    interface IServToolStrip
    {
        ToolStrip ToolStrip { get; }
    }
}
