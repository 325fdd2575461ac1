/*
 * Gathers input files and folders in a list view, runs an analysis over them and presents the
 * result as a tree, an embedded HTML page and a saved HTML or Excel report. Paths from the
 * clipboard, drag and drop, the file dialog or the folder picker all go through PasteItems, which
 * checks that each one exists, filters files by extension, skips duplicates and sorts items into
 * the folder or file group. btnCollectInfo_Click passes the listed paths and the optional project
 * path to the progress dialog, takes its result as the new Cdi, and then adds the tree-view tab
 * and enables Save as. Every change to the input list calls HideReportActions, so the results tab
 * and Save as stay hidden until the next collection. Both report paths read from Cdi, so they
 * describe whatever collection last succeeded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using CommonFunctionality.Properties;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace CommonFunctionality
{
    public partial class CommonWindow<T, V> : Form where T : CollectingBaseInfo<V> where V : CommonFileStruct
    {
        List<T> OutputFiles = new List<T>();
        /// <summary>
        /// Starts as an instance built from an empty path list and supplies Title, Language and
        /// extension settings; each successful collection replaces it with the analysis result.
        /// </summary>
        T Cdi;
        AnalyzingProgress<T> Ap;
        /// <summary>
        /// Stays null until a folder is chosen in btnAddProjectPath_Click, and is passed unchanged
        /// to the progress dialog.
        /// </summary>
        string projectPath;

        public CommonWindow()
        {
            InitializeComponent();

            // Activator needs T to have a public constructor taking a List<string>; without one
            // the form cannot be built.
            Cdi = (T)Activator.CreateInstance(typeof(T), new List<string>());

            Text = "Brivotra " + Cdi.Title + " Metrics";

            // The project-path button and menu item are hidden in the designer; an exact,
            // case-sensitive match on Title is the only thing that reveals them.
            if (Cdi.Title.Equals("C/C++"))
            {
                mnuitmAddProjectPathToolStrip.Visible = true;
                btnAddProjectPath.Visible = true;
            }
                

            // Image order matters: index 0 is the file icon and index 1 the folder icon, which are
            // the image indices PasteItems gives to new items.
            lvInputFilesAndFolders.SmallImageList = new ImageList();
            lvInputFilesAndFolders.SmallImageList.Images.Add(Resources.FileIcon);
            lvInputFilesAndFolders.SmallImageList.Images.Add(Resources.FolderIcon);

            // A title not listed here keeps the default form icon.
            switch (Cdi.Title)
            {
                case "DL":
                    Icon = Resources.metrix_icon_3_all_size;
                    break;
                case "PB":
                    Icon = Resources.metrix_icon_1_all_size;
                    break;
                case "VB":
                    Icon = Resources.metrix_icon_2_all_size;
                    break;
                case "CBL":
                    Icon = Resources.metrix_icon_7_all_size;
                    break;
                case "C/C++":
                    Icon = Resources.metrix_icon_8_all_size;
                    break;
                case "P4GL":
                    Icon = Resources.metrix_icon_9_all_size;
                    break;
                case "VFP":
                    Icon = Resources.metrix_icon_6_all_size;
                    break;
                case "I4GL":
                    Icon = Resources.metrix_i4gl_icon;
                    break;
            }
        }


        /// <summary>
        /// Delete is tested against KeyData, so Shift+Delete does nothing, while Ctrl+A tests
        /// KeyCode plus Control, so Ctrl+Shift+A still selects all. Any exception is written to the
        /// log rather than shown.
        /// </summary>
        public virtual void lv_inputFilesAndFolders_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyData == Keys.Delete)
                {
                    RemoveSelectedFile();
                }
                else if (e.KeyCode == Keys.A && e.Control)
                {
                    foreach (ListViewItem item in lvInputFilesAndFolders.Items)
                        item.Selected = true;
                }
                else if (e.KeyData == (Keys.V | Keys.Control))
                {
                    PasteItems();
                }
            }
            catch (Exception ex)
            {
                CommonLog.WriteLog(this, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// With no argument, the paths come from clipboard text split on Environment.NewLine, with
        /// blank lines dropped. Each path is checked, filtered and added only if no item already
        /// has that text. The finally block runs even after an error, so the column width, the
        /// results state and the background always match the list.
        /// </summary>
        private void PasteItems(string[] inputFiles = null)
        {
            bool isFolder = false;
            ListViewItem lvi = null;

            try
            {
                string[] paths = inputFiles == null
                    ? Clipboard.GetText().Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                    : inputFiles;

                foreach (var path in paths)
                {
                    // Strips quotes from both ends only, so a copied "C:\src\a.pas" in double
                    // quotes becomes C:\src\a.pas.
                    var pth = path.Trim(new char[] { '\'', '"' });
                    // Reset for each path so a rejected file does not re-add the previous path's
                    // item.
                    lvi = null;

                    try
                    {
                        // IsPathRooted checks only the form of the path; whether it exists is
                        // learned from GetAttributes, which throws for a missing path and lands in
                        // the catch below.
                        if (!Path.IsPathRooted(pth))
                        {
                            MessageBox.Show("The file or directory \"" + pth + "\" does not exist!", "Invalid path", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            continue;
                        }

                        isFolder = (File.GetAttributes(pth)).HasFlag(FileAttributes.Directory);
                    }
                    catch
                    {
                        MessageBox.Show("The file or directory \"" + pth + "\" does not exist!", "Invalid path", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        continue;
                    }

                    // Groups[0] is Folders and Groups[1] is Files, following the order the
                    // designer adds them.
                    if (isFolder)
                        lvi = new ListViewItem(pth, 1, lvInputFilesAndFolders.Groups[0]);
                    else
                    {
                        // Example: C:\src\Unit1.PAS gives ".PAS", lowered and trimmed to "pas",
                        // which must equal some Name exactly. A file is also accepted when the
                        // known list is null or holds only "*". Files that fail every test are
                        // skipped without a message.
                        if (Cdi.KnownExtensionsInfo.Extensions?.Where(ext => ext.Name == Path.GetExtension(pth).ToLower().TrimStart('.')).FirstOrDefault() != null
                                || Cdi.KnownExtensionsInfo.Extensions == null || (Cdi.KnownExtensionsInfo.Extensions?.Count == 1 && Cdi.KnownExtensionsInfo.Extensions?[0].Name == "*")) 
                                //to adapt from XML *.* extension setting
                            lvi = new ListViewItem(pth , 0, lvInputFilesAndFolders.Groups[1]);
                    }

                    if (lvi != null)
                    {
                        // HasCopy compares text exactly, so C:\A and c:\a are both kept.
                        if (!HasCopy(pth, lvInputFilesAndFolders.Items))
                            lvInputFilesAndFolders.Items.Add(lvi);
                    }
                }
            }
            catch(Exception ex)
            {
                CommonLog.WriteLog(this, ex.Message, ex.StackTrace);
            }
            finally
            {
                lvInputFilesAndFolders.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                // Any change to the input makes earlier results stale, so the tree tab and Save as
                // are withdrawn.
                HideReportActions();
                lvInputFilesAndFolders.BackgroundImage = lvInputFilesAndFolders.Items.Count == 0 ? Resources.NewBackground : null;
            }
        }

        /// <summary>
        /// Does nothing when no item is selected; otherwise removes the items, hides the results
        /// and restores the empty-list background if the list is now empty.
        /// </summary>
        public void RemoveSelectedFile()
        {
            ListView.SelectedListViewItemCollection items = lvInputFilesAndFolders.SelectedItems;
            if (items.Count > 0)
            {
                foreach (ListViewItem item in items)
                {
                    lvInputFilesAndFolders.Items.Remove(item);
                }
                HideReportActions();
                lvInputFilesAndFolders.BackgroundImage = lvInputFilesAndFolders.Items.Count == 0 ? Resources.NewBackground : null;
            }
        }


        /// <summary>
        /// FileDrop data is an array of full paths, which then go through the same checks as pasted
        /// text.
        /// </summary>
        public virtual void lv_inputFilesAndFolders_DragDrop(object sender, DragEventArgs e)
        {
            PasteItems((string[])e.Data.GetData(DataFormats.FileDrop));
        }

        private void lv_inputFilesAndFolders_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops get the Copy effect; other data leave the effect at None, so the
            // drop is refused.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
        }


        /// <summary>
        /// Example: for Language "Delphi" the filter becomes "Delphi Projects|*.dpr|Delphi Files|"
        /// plus SupportedExtensions plus "|All files|*.*". SupportedExtensions is used directly as
        /// the pattern half of a filter pair. Chosen files go through PasteItems like any other
        /// input.
        /// </summary>
        public virtual void btnAddFiles_Click(object sender, EventArgs e)
        {
            //Set filters for OpenFileDialog
            if(Cdi.Language == "VisualFoxPro")
            {
               ofdOpenFile.Filter = Cdi.Language + " Projects|*.pjx|" + Cdi.Language + " Files|" + Cdi.KnownExtensionsInfo.SupportedExtensions;
            }
            else if(Cdi.Language == "Delphi")
            {
                ofdOpenFile.Filter = Cdi.Language + " Projects|*.dpr|" + Cdi.Language + " Files|" + Cdi.KnownExtensionsInfo.SupportedExtensions;
            }
            else
            {
                ofdOpenFile.Filter = Cdi.Language + " Files|" + Cdi.KnownExtensionsInfo.SupportedExtensions;
            }
            ofdOpenFile.Filter += "|All files|*.*";
            ofdOpenFile.DefaultExt = "";

            ofdOpenFile.Multiselect = true;
            if (ofdOpenFile.ShowDialog() == DialogResult.OK)
            {
                if (ofdOpenFile.FileNames.Length > 0)
                {
                    PasteItems(ofdOpenFile.FileNames);
                }
            }
        }

        public virtual void btnAddFolder_Click(object sender, EventArgs e)
        {
            // The folder picker opens on the Desktop, and the chosen folder enters the list
            // through PasteItems.
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            dialog.IsFolderPicker = true;

            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                if (!string.IsNullOrWhiteSpace(dialog.FileName))
                {
                    PasteItems(new string[] { dialog.FileName });
                }
            }
        }

        /// <summary>
        /// The list is empty here, so the last line always brings back the empty-list background.
        /// </summary>
        public virtual void btnClearContent_Click(object sender, EventArgs e)
        {
            lvInputFilesAndFolders.Items.Clear();
            tslblStatusBar.Text = "Ready";

            HideReportActions();

            lvInputFilesAndFolders.BackgroundImage = lvInputFilesAndFolders.Items.Count == 0 ? Resources.NewBackground : null;
        }

        /// <summary>
        /// Cancelling keeps the earlier value. The folder is not checked, is not added to the list
        /// view and does not hide existing results.
        /// </summary>
        public virtual void btnAddProjectPath_Click(object sender, EventArgs e)
        {
            var folderBrowser = new FolderBrowserDialog();

            if (folderBrowser.ShowDialog() == DialogResult.OK)
                projectPath = folderBrowser.SelectedPath;
        }


        private void lv_inputFilesAndFolders_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            ListView.SelectedListViewItemCollection items = lvInputFilesAndFolders.SelectedItems;

            if (items.Count == 1)
            {
                // The name shown is the text after the last directory separator, e.g. "a.pas" for
                // C:\src\a.pas.
                tslblStatusBar.Text = "1 item is selected. \"" + items[0].Text.Split(Path.DirectorySeparatorChar).Last() + "\"";
            }
            else if (items.Count == 0)
            {
                tslblStatusBar.Text = "Ready";
            }
            else
            {
                // Example: selecting C:\src\a.pas and C:\src\b.pas shows: 2 items are selected.
                // "a.pas, b.pas".
                tslblStatusBar.Text = $"{items.Count} items are selected. \"" + string.Join(", ", items.Cast<ListViewItem>().ToList().Select(t => t.Text.Split(Path.DirectorySeparatorChar).Last())) + "\"";
            }
        }

        public void btnCollectInfo_Click(object sender, EventArgs e)
        {
            try
            {
                List<string> path = new List<string>();

                // With an empty list only the warning runs, because the next test fails and
                // nothing else happens.
                if (lvInputFilesAndFolders.Items.Count == 0)
                {
                    MessageBox.Show("Please, add files for analysis.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                if (lvInputFilesAndFolders.Items.Count > 0)
                {
                    foreach (ListViewItem item in lvInputFilesAndFolders.Items)
                    {
                        path.Add(item.Text);
                    }
                    // The dialog is stored in both the local and the field; it is disposed when
                    // the block ends.
                    using (var ap = Ap = new AnalyzingProgress<T>(path, projectPath))
                    {
                        Ap.ShowDialog();
                        // When the static ExtractFiles flag is set, the method returns before Cdi,
                        // the tabs or the browser change.
                        if (CommonFileStruct.ExtractFiles)
                            return;

                        // With no result, Cdi keeps its earlier instance and the results stay
                        // hidden.
                        if (Ap.CVI == null)
                        {
                            return;
                        }
                        Cdi = Ap.CVI;

                        // Checking first avoids adding the tab a second time after a repeated
                        // collection.
                        if (!tcAnalyzingPhases.Controls.Contains(tpTreeViewPage))
                        {
                            tcAnalyzingPhases.Controls.Add(tpTreeViewPage);
                        }

                        // This path must stay identical to the one opened by viewLogBtn_Click. The
                        // button appears only when the log exists and is non-empty.
                        FileInfo logFile = new FileInfo(Path.Combine(Path.Combine(Path.GetTempPath(), "BrivotraMetrics"), "Metrics_log.txt"));
                        // Find returns an empty array when no control has that name, so
                        // FirstOrDefault yields null and the log button is left as it was.
                        Control log = tpTreeViewPage.Controls.Find("viewLogBtn", true).FirstOrDefault();
                        if (log != null)
                        {
                            if (logFile.Exists && logFile.Length > 0)
                            {
                                log.Visible = true;
                            }
                            else
                            {
                                log.Visible = false;
                            }
                        }

                        // The tab added above is the second page, so index 1 switches to the
                        // results.
                        Cdi.DrawTree(tvOutputFiles);
                        tcAnalyzingPhases.SelectedIndex = 1;
                        mnuitmSaveAsToolStrip.Enabled = true;
                    }

                    // Reached only when the block did not return early. It runs after the dialog
                    // is disposed and shows the HTML from the new Cdi.
                    wbBrowser.DocumentText = Cdi.GetInfo();
                }
            }
            catch (Exception ex)
            {
                CommonLog.WriteLog(this, ex.Message, ex.StackTrace);
            }
        }

        private void btnReportGeneration_Click(object sender, EventArgs e)
        {
            try
            {
                sfdAddFile.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                // A slash is not allowed in a file name, so Title "C/C++" becomes "Report_C_C++_"
                // followed by the timestamp.
                sfdAddFile.FileName = "Report_" + Cdi.Title.Replace("/", "_") + "_" + DateTime.Now.ToString("ddMMyyyy_hhmmss");
                sfdAddFile.DefaultExt = "html";
                sfdAddFile.Filter = "HyperText Markup Language (*.html)|*.html|Excel book (*.xlsx)|*.xlsx";

                if (sfdAddFile.ShowDialog() == DialogResult.OK)
                {
                    // The comparison is case-sensitive, so any other extension, including ".XLSX",
                    // takes the HTML branch.
                    if (Path.GetExtension(sfdAddFile.FileName) == ".xlsx")
                    {
                        WriteExcelReport(sfdAddFile.FileName);
                    }
                    else
                    {
                        // The three builder calls must run in this order before GetHTML returns
                        // the finished page.
                        Cdi.Report.StartHTML();
                        Cdi.Report.AllFilesInfo();
                        Cdi.Report.EndHTML();

                        File.WriteAllText(sfdAddFile.FileName, Cdi.Report.GetHTML());
                    }
                    if(chckBoxSaveAndOpen.Checked)
                    {
                            // Process.Start on a file path opens it with the program the shell
                            // links to that extension.
                            Process.Start(sfdAddFile.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonLog.WriteLog(this, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds a workbook with three kinds of sheets: the listed input items, then one sheet per
        /// extension of files with FullLoc above zero, then the files with FullLoc equal to zero.
        /// </summary>
        private void WriteExcelReport(string reportPath)
        {
            using (var wb = new XLWorkbook())
            {
                var wsSelectedItems = wb.Worksheets.Add("Selected items");
                wsSelectedItems.Row(1).Style.Font.Bold = true;
                wsSelectedItems.Cell(1, 1).Value = "List of selected items to analyze:";

                // Row 1 is the header, so with 3 items i runs from 2 to 4 and reads items 0 to 2.
                for (int i = 2; i < lvInputFilesAndFolders.Items.Count + 2; i++)
                {
                    wsSelectedItems.Cell(i, 1).Value = lvInputFilesAndFolders.Items[i - 2].Text;
                }

                wsSelectedItems.Columns().AdjustToContents();

                // Example: a.pas (FullLoc 10), b.PAS (5) and c.dfm (0) give only ".PAS", because
                // extensions are upper-cased and zero-LOC files are left out. Sorting puts the
                // empty extension of extensionless files first.
                IEnumerable<string> exts = Cdi.AllFiles.Where(f => f.FullLoc > 0).Select(f => f.FullName).Select(path => Path.GetExtension(path).ToUpper()).Distinct().OrderBy(ext => ext).ToList();
                int count = 0;
                foreach (string ext in exts)
                {
                    // Because the empty extension sorts first, its sheet is the first one built,
                    // while count is still 0, so it is named "workSheet0".
                    var worksSheet = wb.Worksheets.Add(string.IsNullOrEmpty(ext.Trim()) ? "workSheet" + count.ToString() : ext);
                    // From here count is the next data row, starting just below the header.
                    count = 2;
                    worksSheet.Cell(1, 1).Value = "File Name";
                    worksSheet.Cell(1, 2).Value = "Full LOC";
                    worksSheet.Cell(1, 3).Value = "Empty Lines LOC";
                    worksSheet.Cell(1, 4).Value = "Comments LOC";
                    worksSheet.Cell(1, 5).Value = "Clean Code LOC";
                    worksSheet.Cell(1, 6).Value = "Measured Code LOC";
                    worksSheet.Row(1).Style.Font.Bold = true;
                    // This uses the same upper-case comparison as the extension list, so a.pas and
                    // b.PAS share the ".PAS" sheet.
                    foreach (var file in Cdi.AllFiles.Where(f => f.FullLoc > 0 && Path.GetExtension(f.FullName).ToUpper() == ext).ToList())
                    {
                        worksSheet.Cell(count, 1).Value = file.FullName;
                        worksSheet.Cell(count, 2).Value = file.FullLoc;
                        worksSheet.Cell(count, 3).Value = file.EmptyLinesLoc;
                        worksSheet.Cell(count, 4).Value = file.CommentsLoc;
                        worksSheet.Cell(count, 5).Value = file.CleanCodeLoc;
                        worksSheet.Cell(count, 6).Value = file.MeasuredCodeLoc;
                        count++;
                    }
                    worksSheet.Columns().AdjustToContents();
                }
                var wsNotAnalyzed = wb.Worksheets.Add("Not analyzed (missed)");
                wsNotAnalyzed.Cell(1, 1).Value = "List of not analyzed (missed) items:";
                wsNotAnalyzed.Row(1).Style.Font.Bold = true;
                count = 2;
                // Files whose FullLoc equals 0 are listed by name only.
                foreach (var file in Cdi.AllFiles.Where(f => f.FullLoc == 0))
                {
                    wsNotAnalyzed.Cell(count, 1).Value = file.FullName;
                    count++;
                }
                wsNotAnalyzed.Columns().AdjustToContents();
                // SaveAs runs inside the using block, so the workbook is written before it is
                // disposed.
                wb.SaveAs(reportPath);
            }
        }

        /// <summary>
        /// Nodes with an empty Name are ignored; for the others, Name holds the path shown in the
        /// status bar and copied by the menu. Selecting the clicked node first matters because the
        /// copy handlers read SelectedNode. On right-click over a non-root node the menu opens with
        /// Copy name shown and Remove hidden.
        /// </summary>
        private void tvOutputFiles_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node == null || string.IsNullOrEmpty(e.Node.Name))
                return;

            (sender as TreeView).SelectedNode = e.Node;
            (sender as TreeView).SelectedNode.Name = e.Node.Name;
            tslblStatusBar.Text = e.Node.Name;
            if (e.Button == MouseButtons.Right)
            {
                if ((sender as TreeView).SelectedNode.Parent != null)
                {
                    toolStripMenuItemName.Visible = true;
                    toolStripMenuItemRemove.Visible = false;
                    contextMenuStripPath.Show(Cursor.Position);
                }
            }
        }

        private void tvOutputFiles_KeyUp(object sender, KeyEventArgs e)
        {
            // Arrow keys update the status bar only for non-root nodes.
            if (e.KeyData == Keys.Up || e.KeyData == Keys.Down)
            {
                if ((sender as TreeView).SelectedNode != null)
                {
                    if ((sender as TreeView).SelectedNode.Parent != null)
                    {
                        tslblStatusBar.Text = (sender as TreeView).SelectedNode.Name;
                    }
                }
            }
        }

        private void tvOutputFiles_RightClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                contextMenuStripPath.Show(Cursor.Position);
            }
        }

        private void mnuitmExitToolStrip_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs each time the menu opens and chooses its items by tab and selection. On tab 0 with
        /// a selection it shows Copy path and Remove; with none it shows Paste and Clear content.
        /// On tab 1 it shows Copy name and Copy path.
        /// </summary>
        private void openCM(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (tcAnalyzingPhases.SelectedIndex == 0)
            {
                if (lvInputFilesAndFolders.SelectedItems.Count > 0)
                {
                    toolStripMenuItemName.Visible = false;
                    toolStripMenuPathItem.Visible = true;
                    toolStripMenuItemRemove.Visible = true;
                    toolStripMenuPaste.Visible = false;
                    toolStripMenuClearContent.Visible = false;
                }
                else
                {
                    toolStripMenuItemName.Visible = false;
                    toolStripMenuPathItem.Visible = false;
                    toolStripMenuItemRemove.Visible = false;
                    toolStripMenuPaste.Visible = true;
                    toolStripMenuClearContent.Visible = true;
                }
            }
            else if (tcAnalyzingPhases.SelectedIndex == 1)
            {
                toolStripMenuItemName.Visible = true;
                toolStripMenuPathItem.Visible = true;
                toolStripMenuItemRemove.Visible = false;
                toolStripMenuPaste.Visible = false;
                toolStripMenuClearContent.Visible = false;
            }
        }

        /// <summary>
        /// The menu items forward to the button handlers so that both behave the same.
        /// </summary>
        private void mnuitmClearContentToolStrip_Click(object sender, EventArgs e)
        {
            btnClearContent_Click(sender, e);
        }

        private void mnuitmAddFolderToolStrip_Click(object sender, EventArgs e)
        {
            btnAddFolder_Click(sender, e);
        }

        private void mnuitmAddFilesToolStrip_Click(object sender, EventArgs e)
        {
            btnAddFiles_Click(sender, e);
        }

        private void mnuitmSaveAsToolStrip_Click(object sender, EventArgs e)
        {
            btnReportGeneration_Click(sender, e);
        }

        private void mnuitmAboutToolStrip_Click(object sender, EventArgs e)
        {
            // The About dialog is built from the entry assembly, so it shows that assembly's
            // details.
            About About = new About(System.Reflection.Assembly.GetEntryAssembly());
            About.ShowDialog();
        }

        /// <summary>
        /// The page object is kept after removal so btnCollectInfo_Click can add it again.
        /// </summary>
        private void HideReportActions()
        {
            if (tcAnalyzingPhases.Controls.Contains(tpTreeViewPage))
            {
                tcAnalyzingPhases.Controls.Remove(tpTreeViewPage);
            }

            mnuitmSaveAsToolStrip.Enabled = false;
        }

        /// <summary>
        /// A linear scan with exact, case-sensitive text equality.
        /// </summary>
        private bool HasCopy(string path, ListView.ListViewItemCollection lvItems)
        {
            foreach (ListViewItem item in lvItems)
            {
                if (item.Text == path) return true;
            }
            return false;
        }

        private void lvInputFilesAndFolders_Click(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (lvInputFilesAndFolders.SelectedItems.Count > 0)
                {
                    toolStripMenuItemName.Visible = false;
                    contextMenuStripPath.Show(Cursor.Position);
                }
            }
        }

        /// <summary>
        /// Needs a selected tree node; the menu shows this item only after NodeMouseClick has
        /// selected one.
        /// </summary>
        private void toolStripMenuItemName_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(Path.GetFileName(tvOutputFiles.SelectedNode.Name));
        }

        private void toolStripMenuItemPath_Click(object sender, EventArgs e)
        {
            // On tab 0 one selected path is copied as is, and several are joined with "\n"; with
            // no selection nothing is copied.
            if (tcAnalyzingPhases.SelectedIndex == 0)
            {
                if (lvInputFilesAndFolders.SelectedItems != null)
                {
                    if (lvInputFilesAndFolders.SelectedItems.Count == 1)
                    {
                        Clipboard.SetText(lvInputFilesAndFolders.SelectedItems[0].Text);
                    }
                    else if (lvInputFilesAndFolders.SelectedItems.Count > 1)
                    {
                        Clipboard.SetText(string.Join("\n", lvInputFilesAndFolders.SelectedItems.Cast<ListViewItem>().ToList().Select(t => t.Text)));
                    }
                }
            }
            else if (tcAnalyzingPhases.SelectedIndex == 1)
            {
                // Tab 1 copies the full path stored in the selected node's Name.
                Clipboard.SetText(tvOutputFiles.SelectedNode.Name);
            }
        }

        public virtual void toolStripMenuItemRemove_Click(object sender, EventArgs e)
        {
            RemoveSelectedFile();
        }

        public virtual void toolStripMenuPaste_Click(object sender, EventArgs e)
        {
            PasteItems();
        }

        private void toolStripMenuClearContent_Click(object sender, EventArgs e)
        {
            btnClearContent_Click(sender, e);
        }

        private void mnuitmAddProjectPathToolStrip_Click(object sender, EventArgs e)
        {
            btnAddProjectPath_Click(sender, e);
        }

        private void viewLogBtn_Click(object sender, EventArgs e)
        {
            // The same path btnCollectInfo_Click checks; the file opens with its default program
            // only if it exists.
            FileInfo log = new FileInfo(Path.Combine(Path.Combine(Path.GetTempPath(), "BrivotraMetrics"), "Metrics_log.txt"));

            if(log.Exists)
                Process.Start(log.FullName);
        }
    }
}
