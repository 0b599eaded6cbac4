/*
 * A user control that lists downloads in a table, one row per file, and fetches each file
 * asynchronously with WebClient into the configured incoming folder. DownloadFile adds a
 * Connecting row, builds a target path inside that folder and starts the transfer with a
 * DownloadInfo as user state, which the progress and completion handlers read back to find and
 * update the row. Each row's Tag holds its WebClient so the abort action can cancel it, the clear
 * actions remove only rows whose status text is Completed or Failed, and browse raises
 * BrowseUrlEvent with the folder part of a row's address. Menu items and toolbar buttons call the
 * same private methods, and most of these catch every exception and log it only when the Debug app
 * setting is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using SneakVault.BusinessLogic.Settings;
using SneakVault.Logger;
using XPTable.Models;
using XPTable.Renderers;

namespace SneakVault.UI
{
  public partial class DownloadUI : UserControl, IServToolStrip
  {
      /// <summary>
      /// Per-download state given to WebClient as the async user state, so each event can reach its
      /// table row and the previous time and byte count used for the rate.
      /// </summary>
      private struct DownloadInfo
      {
        public Row Line;
        public DateTime LastMeasure;
        public long LastBytesRecieved;
      }

      /// <summary>
      /// Statuses are written into the status cell as their enum names and later compared as text
      /// by the clear methods, so renaming a member changes what those methods match.
      /// </summary>
      private enum Status
      {
        Connecting,
        Downloading,
        Failed,
        Completed
      }

      /// <summary>
      /// Cell indexes that must follow the column order built by the designer's column model and
      /// the cell order in AddDownloadRow.
      /// </summary>
      private struct ColumnNames
      {
        public const int FileName = 0;
        public const int Status = 1;
        public const int Progress = 2;
        public const int Kbps = 3;
        public const int FileSize = 4;
        public const int WebLocation = 5;
      }

      /// <summary>
      /// Raised by BrowseSelectedContainingFolder with the parent address of a download's URL.
      /// </summary>
      public delegate void BrowseUrlEventHandler(Uri uri);
      public event BrowseUrlEventHandler BrowseUrlEvent;
      /// <summary>
      /// El S.V. UI que se encarga de mostrar todos los enlaces que estamos descargando ahora mismo
      /// </summary>
      public DownloadUI()
      {
        InitializeComponent();
        // Runs after InitializeComponent because it works on the controls that call creates.
        Init();
      }

      /// <summary>
      /// Init Estilos y sobreeventos
      /// </summary>
      private void Init()
      {
        try
        {
          // The toolbar is taken out of this control, so it only appears where a host places the
          // strip returned by the ToolStrip property.
          toolStripDownloads.Parent.Controls.Remove(toolStripDownloads);
          tableDownloads.HeaderRenderer = new GradientHeaderRenderer();
        }
        catch (Exception ex)
        {
          // Errors are swallowed, and logged only when the Debug app setting is true.
          if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
          {
            Logger.Logger.Error("Failed to init DownloadUI", ex, MethodInfo.GetCurrentMethod().DeclaringType);
          }
        }
      }

      #region Public Methods

      /// <summary>
      /// Descargar un fichero desde la uri indicada
      /// </summary>
      /// <param name="fileName">Nombre del fichero </param>
      /// <param name="uri">uri</param>
      public void DownloadFile(string fileName, Uri uri)
      {
        // The row is added before anything else, so a download that fails to start still shows up
        // as a Failed row.
        Row currentLine = AddDownloadRow(fileName, uri);
        try
        {
          var wc = new WebClient();
          var downloadInfo = new DownloadInfo();
          downloadInfo.Line = currentLine;
          downloadInfo.LastMeasure = DateTime.Now;
          // GenerateFileName can throw for a name that resolves outside the incoming folder; the
          // catch below then marks the row Failed and no transfer starts. The DownloadInfo passed
          // here comes back as e.UserState in both handlers.
          wc.DownloadFileAsync(uri, GenerateFileName(fileName), downloadInfo);
          wc.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(client_DownloadFileCompleted);
          wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
          // Lets AbortSelectedDownlaods find this download's client; it stays null if setup throws
          // before this line.
          currentLine.Tag = wc;
        }
        catch (Exception)
        {
          // Any setup error only marks the row Failed, without logging.
          currentLine.Cells[ColumnNames.Status].Text = "" + Status.Failed;
        }                
      }

      #endregion Public Methods

      /// <summary>
      /// Generar un nombre para un fichero concreto dependiendo en la carpeta que se tenga configurada por defecto
      /// </summary>
      /// <param name="fileName">Nombre del fichero </param>
      /// <returns>Devuelve la ruta en 'string' del fichero generando el nombre si es necesario</returns>
      private string GenerateFileName(string fileName)
      {
        // Builds the path from the configured incoming folder, rejecting names that escape it.
        string file = CombineInsideFolder(SettingsManager.DefaultInstance.IncomingFolder, fileName);
        // While the name is taken, a new one is tried as "copy_<ticks>_name", so an existing
        // "a.zip" leads to something like "copy_<ticks>_a.zip"; the tick count changes between
        // tries, so the loop ends at the first free name.
        while (File.Exists(file))
        {
          file = CombineInsideFolder(SettingsManager.DefaultInstance.IncomingFolder, "copy_" + DateTime.Now.Ticks + "_" + fileName);
        }

        return file;
      }

      /// <summary>
      /// Combina la carpeta y el nombre del fichero comprobando que la ruta resultante queda dentro de la carpeta
      /// </summary>
      private static string CombineInsideFolder(string folder, string fileName)
      {
        // A null or empty folder falls back to the current directory. GetFullPath resolves ".."
        // parts, so folder C:\In with name "..\x.txt" gives C:\x.txt, which fails the check below
        // and throws.
        string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
        string full = Path.GetFullPath(Path.Combine(baseFull, fileName));
        // The trailing separator stops a sibling such as C:\In2\f from passing as inside C:\In;
        // the comparison ignores case.
        string prefix = baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFull : baseFull + Path.DirectorySeparatorChar;
        if (!full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
        {
          throw new UnauthorizedAccessException("The file name resolves outside the incoming folder.");
        }

        return full;
      }

      /// <summary>
      /// Respresenta el progreso de la descarga de un determinado fichero
      /// </summary>
      /// <param name="sender">object</param>
      /// <param name="e">DownloadProgressChangedEventArgs</param>
      void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
      {
        try
        {
          // Unboxes the user state set in DownloadFile to reach this download's row.
          DownloadInfo downloadInfo = (DownloadInfo)e.UserState;
          var currentLine = downloadInfo.Line;
          // The progress column draws this 0 to 100 percentage as a bar.
          currentLine.Cells[ColumnNames.Progress].Data = e.ProgressPercentage;
          currentLine.Cells[ColumnNames.Status].Text = "" + Status.Downloading;
          var diffBytes = (e.BytesReceived - downloadInfo.LastBytesRecieved);
          var diffTime = (DateTime.Now - downloadInfo.LastMeasure);
          downloadInfo.LastMeasure = DateTime.Now;
          downloadInfo.LastBytesRecieved = e.BytesReceived;
          // Rate is bytes since the last event over seconds since the last event, in KB rounded to
          // one decimal: 51200 bytes over 0.5 s gives 102400 B/s, shown as "100 Kb".
          currentLine.Cells[ColumnNames.Kbps].Text = "" + Math.Round((diffBytes / diffTime.TotalSeconds) / 1024, 1) + " Kb";
          // Total size in MB to one decimal, so 5242880 bytes shows "5 Mb".
          currentLine.Cells[ColumnNames.FileSize].Text = "" + Math.Round(((double)e.TotalBytesToReceive) / (1024 * 1024), 1) + " Mb";
        }
        catch (Exception ex)
        {
          if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
          {
            Logger.Logger.Error("Failed DownloadProgressChanged", ex, MethodInfo.GetCurrentMethod().DeclaringType);
          }
        }
      }

      /// <summary>
      /// Gestion del evento cuando un fichero se ha terminado
      /// de descargar
      /// </summary>
      /// <param name="sender">object</param>
      /// <param name="e">AsyncCompletedEventArgs</param>
      void client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
      {
        try
        {
          DownloadInfo downloadInfo = (DownloadInfo)e.UserState;
          Row currentLine = downloadInfo.Line;
          // A download cancelled through the abort action, or ended by an error, is shown as Failed.
          if (e.Cancelled || e.Error != null)
          {
            currentLine.Cells[ColumnNames.Status].Text = "" + Status.Failed;
          }
          else
          {
            currentLine.Cells[ColumnNames.Status].Text = "" + Status.Completed;
          }
        }
        catch (Exception ex)
        {
          if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
          {
            Logger.Logger.Error("Failed DownloadFileCompleted", ex, MethodInfo.GetCurrentMethod().DeclaringType);
          }
        }
      }

      /// <summary>
      /// Abortar una de descarga en curso, actualmente selecionada
      /// </summary>
      private void AbortSelectedDownlaods()
      {
        try
        {
          // Selected indexes point into tableModel1.Rows.
          int[] items = tableDownloads.SelectedIndicies;
          if ((items != null) && (items.Length > 0))
          {
            foreach (int i in items)
            {
              Row select = tableModel1.Rows[i];
              // A row that failed before its download started holds no WebClient.
              var wc = (WebClient)select.Tag;
              if (wc != null)
                wc.CancelAsync();
            }
          }
        }
        catch (Exception ex)
        {
          if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
          {
            Logger.Logger.Error("Failed to AbortSelectedDownlaods", ex, MethodInfo.GetCurrentMethod().DeclaringType);
          }
        }
      }

      private void ClearsSelectedLines()
      {
        try
        {
          // Rows are gathered first and removed afterwards, so the removal does not disturb the
          // selection being walked.
          ArrayList selectedItems = new ArrayList();
          int[] items = tableDownloads.SelectedIndicies;
          if ((items != null) && (items.Length > 0))
          {
            foreach (int i in items)
            {
              Row select = tableModel1.Rows[i];
              // Connecting and Downloading rows are kept even if selected.
              if (select.Cells[ColumnNames.Status].Text == "" + Status.Completed || select.Cells[ColumnNames.Status].Text == "" + Status.Failed)
              {
                selectedItems.Add(select);
              }
            }

            foreach (Row selectedItem in selectedItems)
            {
              tableModel1.Rows.Remove(selectedItem);
            }
          }
        }
        catch (Exception ex)
        {
          if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
          {
            Logger.Logger.Error("Failed to ClearsSelectedLines", ex, MethodInfo.GetCurrentMethod().DeclaringType);
          }
        }
      }

      private void ClearAll()
      {
        try
        {
          ArrayList deleteList = new ArrayList();
          // Same two-pass removal as ClearsSelectedLines, but over every row regardless of
          // selection.
          foreach (Row dataRow in tableModel1.Rows)
          {
            if (dataRow.Cells[ColumnNames.Status].Text == "" + Status.Completed || dataRow.Cells[ColumnNames.Status].Text == "" + Status.Failed)
            {
              deleteList.Add(dataRow);
            }
          }

          foreach(Row deleteRow in deleteList)
          {
            tableModel1.Rows.Remove(deleteRow);
          }
        }
        catch (Exception ex)
        {
          if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
          {
            Logger.Logger.Error("Failed to ClearAll", ex, MethodInfo.GetCurrentMethod().DeclaringType);
          }
        }
      }

      private void SelectAll()
      {
        // Selects the rectangle from the first cell to the last row and last column; unlike the
        // other actions it has no try/catch, so errors reach the click handler.
        tableModel1.Selections.SelectCells(0, 0, tableModel1.Rows.Count - 1, columnModel1.Columns.Count - 1);
      }

      private void BrowseSelectedContainingFolder()
      {        
        try
        {
          int[] items = tableDownloads.SelectedIndicies;
          if ((items != null) && (items.Length > 0))
          {
              // Only the first selected row is used.
              Row select = tableModel1.Rows[items[0]];
              // AddDownloadRow stores the Uri itself in this cell's Data.
              Uri uri = (Uri)select.Cells[ColumnNames.WebLocation].Data;
              if (uri != null)
              {
                // Only the last segment is cut, even when its text occurs earlier in the address.
                var path = uri.GetLeftPart(UriPartial.Path);
                var readyUri = path.Substring(0, path.Length - uri.Segments[uri.Segments.Length -1].Length);
                this.FireBrowseUrlEvent(new Uri(readyUri));
              }
          }
        }
        catch (Exception ex)
        {
          if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
          {
            Logger.Logger.Error("Failed to BrowseSelectedContainingFolder", ex, MethodInfo.GetCurrentMethod().DeclaringType);
          }
        }
      }

      #region Sobre Eventos

      /// <summary>
      /// Abort Download
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void abortDownloadToolStripMenuItem_Click(object sender, EventArgs e)
      {
        AbortSelectedDownlaods();
      }

      /// <summary>
      /// Quitar de la lista las descargas seleccionadas ya terminadas o fallidas
      /// </summary>
      /// <param name="sender">object</param>
      /// <param name="e">EventArgs</param>
      private void clearSelectedToolStripMenuItem_Click(object sender, EventArgs e)
      {
        ClearsSelectedLines();
      }

      private void clearAllToolStripMenuItem_Click(object sender, EventArgs e)
      {
        ClearAll();
      }

      private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
      {
        SelectAll();
      }

      private void browseContainingFolderToolStripMenuItem_Click(object sender, EventArgs e)
      {
        BrowseSelectedContainingFolder();
      }

      /// <summary>
      /// These empty handlers are wired up in the designer, so removing one means removing its
      /// subscription there too.
      /// </summary>
      private void DownloadUI_Paint(object sender, PaintEventArgs e)
      {
      }

      private void DownloadUI_Resize(object sender, EventArgs e)
      {
      }

      private void groupBoxDownloads_Resize(object sender, EventArgs e)
      {
      }

      /// <summary>
      /// Redimensiona automaticamente todas las columns cuando se redimensiona
      /// el tableDownload
      /// </summary>
      /// <param name="sender">object</param>
      /// <param name="e">EventArgs</param>
      private void tableDownloads_Resize(object sender, EventArgs e)
      {
        try
        {
          // 20 pixels are kept back and the rest is split 30/10/20/15/15/10 percent, which adds up
          // to the full width; a table 520 wide gives 150, 50, 100, 75, 75 and 50.
          int tableWidth = tableDownloads.Width - 20;
          columnModel1.Columns[ColumnNames.FileName].Width = Convert.ToInt32(tableWidth * 0.3);
          columnModel1.Columns[ColumnNames.Status].Width = Convert.ToInt32(tableWidth * 0.1);
          columnModel1.Columns[ColumnNames.Progress].Width = Convert.ToInt32(tableWidth * 0.2);
          columnModel1.Columns[ColumnNames.Kbps].Width = Convert.ToInt32(tableWidth * 0.15);
          columnModel1.Columns[ColumnNames.FileSize].Width = Convert.ToInt32(tableWidth * 0.15);
          columnModel1.Columns[ColumnNames.WebLocation].Width = Convert.ToInt32(tableWidth * 0.1);
        }
        catch (Exception ex)
        {
          if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
          {
            Logger.Logger.Error("Failed to Resize", ex, MethodInfo.GetCurrentMethod().DeclaringType);
          }
        }
      }

      /// <summary>
      /// Add de una nueva fila de descarga y devuelve la fila añadida.
      /// </summary>
      private XPTable.Models.Row AddDownloadRow(string fileName, Uri uri)
      {
        // Stays null if building the row throws, and callers receive that null.
        XPTable.Models.Row newDownload = null;
        try
        {
          newDownload = new XPTable.Models.Row();
          XPTable.Models.Cell name = new XPTable.Models.Cell(fileName);
          XPTable.Models.Cell status = new XPTable.Models.Cell("" + Status.Connecting);
          // The progress cell starts at 0, and the rate and size cells stay empty until the first
          // progress event.
          XPTable.Models.Cell progressBar = new XPTable.Models.Cell(0);
          // The cell text shows the absolute address, while Data keeps the Uri for
          // BrowseSelectedContainingFolder.
          XPTable.Models.Cell url = new XPTable.Models.Cell(uri.AbsoluteUri);
          url.Data = uri;
          newDownload.Cells.AddRange(new XPTable.Models.Cell[] { name, status, progressBar, new XPTable.Models.Cell(), new XPTable.Models.Cell(), url });
          tableModel1.Rows.Add(newDownload);
        }
        catch (Exception ex)
        {
          if (Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]))
          {
            Logger.Logger.Error("Failed to AddDownloadRow", ex, MethodInfo.GetCurrentMethod().DeclaringType);
          }
        }

        return newDownload;
      }

      /// <summary>
      /// Boton abortar las descargas seleccionadas
      /// </summary>
      /// <param name="sender">object</param>
      /// <param name="e">EventArgs</param>
      private void toolStripButtonAbortSelected_Click(object sender, EventArgs e)
      {
        AbortSelectedDownlaods();
      }

      private void toolStripButtonClearSelected_Click(object sender, EventArgs e)
      {
        ClearsSelectedLines();
      }

      private void toolStripButtonClearAll_Click(object sender, EventArgs e)
      {
        ClearAll();
      }

      private void toolStripButtonSelectAll_Click(object sender, EventArgs e)
      {
        SelectAll();
      }

      private void toolStripButtonBrowseSelected_Click(object sender, EventArgs e)
      {
        BrowseSelectedContainingFolder();
      }

      private void FireBrowseUrlEvent(Uri uri)
      {
        // With no subscribers, the browse request does nothing.
        if (BrowseUrlEvent != null)
          BrowseUrlEvent(uri);
      }

      #endregion Sobre Eventos

      #region IServToolStrip Members

      /// <summary>
      /// Returns the toolbar that Init takes out of this control, for the IServToolStrip host to
      /// show.
      /// </summary>
      public ToolStrip ToolStrip
      {
        get { return this.toolStripDownloads; }
      }

      #endregion
    }
}
