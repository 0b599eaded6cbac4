using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SneakVault.Util
{
    /// <summary>
    /// Routines shared by the panels: message boxes, the extensions of each media type, the
    /// patterns built from them and the message that hands a file to the running copy.
    /// </summary>
    public static class SharedRoutines
    {
        /// <summary>
        /// Window message telling the running copy that a file path waits in the registry (WM_APP + 1).
        /// </summary>
        public const int HWND_OPENFILE = 0x8001;

        /// <summary>
        /// True under Mono, whose Windows Forms differs from Windows' in a few places.
        /// </summary>
        public static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;

        private const string MAIN_WINDOW_TITLE = "Sneak Vault: File search powered by Google";

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Signals the running copy's main window with HWND_OPENFILE. Throws when the window
        /// messages can't be sent.
        /// </summary>
        public static void SendMessageToOtherInstance()
        {
            IntPtr hWnd = FindWindow(null, MAIN_WINDOW_TITLE);
            if (hWnd != IntPtr.Zero)
            {
                PostMessage(hWnd, HWND_OPENFILE, IntPtr.Zero, IntPtr.Zero);
            }
        }

        public static DialogResult RaiseYesNoDialog(string Title, string Text)
        {
            return MessageBox.Show(Text, Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static void RaiseInformationMessage(string Title, string Text)
        {
            MessageBox.Show(Text, Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void RaiseErrorMessage(string Title, string Text)
        {
            MessageBox.Show(Text, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// The file extensions, with the leading dot, searched for each media type. Custom has
        /// none: its tweak brings its own.
        /// </summary>
        public static string[] GetExtensionsByType(SearchType searchType)
        {
            switch (searchType)
            {
                case SearchType.Audio:
                    return new string[] { ".mp3", ".wma", ".ogg", ".wav", ".flac", ".m4a" };
                case SearchType.Video:
                    return new string[] { ".avi", ".mpg", ".mpeg", ".wmv", ".mkv", ".mp4", ".mov" };
                case SearchType.Image:
                    return new string[] { ".jpg", ".jpeg", ".gif", ".png", ".bmp" };
                case SearchType.Software:
                    return new string[] { ".exe", ".msi", ".zip", ".rar", ".7z" };
                case SearchType.Document:
                    return new string[] { ".pdf", ".doc", ".txt", ".rtf", ".xls", ".ppt" };
                default:
                    return new string[0];
            }
        }

        /// <summary>
        /// The alternation of the extensions for a link pattern, e.g. (\.mp3|\.wma).
        /// </summary>
        public static string ToRegexPattern(string[] Extensions)
        {
            return "(" + string.Join("|", Extensions.Select(e => Regex.Escape(e))) + ")";
        }

        /// <summary>
        /// The extensions as a search engine group without dots, e.g. (mp3|wma).
        /// </summary>
        public static string ToGooglePattern(string[] Extensions)
        {
            return "(" + string.Join("|", Extensions.Select(e => e.TrimStart('.'))) + ")";
        }
    }
}
