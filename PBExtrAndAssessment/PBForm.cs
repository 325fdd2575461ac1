/*
 * Adds an "Extract" step to the shared input window. Every override that changes the input list
 * first runs the base handler and then recomputes whether the Extract button is enabled. The
 * Extract handler asks for a target folder and, after confirmation, empties it. It sets the static
 * CommonFileStruct.ExtractFiles and ExtractPath, runs the inherited collect step, and then
 * compares CommonFileStruct.NumberOfExtractFiles with the number of files found in the folder. The
 * ExtractFiles flag is raised only for the length of that handler.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;

using CommonFunctionality;

using System.IO;

using Microsoft.WindowsAPICodePack.Dialogs;

namespace PBExtrAndAssessment
{
    public class PBForm : CommonFunctionality.CommonWindow<CollectingPBInfo, PBFile>
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnExtract;

        private List<PBFile> pbFiles = new List<PBFile>();
        /// <summary>
        /// Last folder picked in the Extract dialog, used as the dialog's start folder next time;
        /// it stays empty until a pick succeeds.
        /// </summary>
        private string extractPath = string.Empty;
        public PBForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base handler must run first so that the recheck sees the list after its change; the
        /// same pattern repeats in each override below.
        /// </summary>
        public override void lv_inputFilesAndFolders_DragDrop(object sender, DragEventArgs e)
        {
            base.lv_inputFilesAndFolders_DragDrop(sender, e);
            RecheckExtractButtons();
        }
        public override void lv_inputFilesAndFolders_KeyUp(object sender, KeyEventArgs e)
        {
            base.lv_inputFilesAndFolders_KeyUp(sender, e);
            RecheckExtractButtons();
        }
        public override void btnAddFolder_Click(object sender, EventArgs e)
        {
            base.btnAddFolder_Click(sender, e);
            RecheckExtractButtons();
        }
        public override void btnAddFiles_Click(object sender, EventArgs e)
        {
            base.btnAddFiles_Click(sender, e);
            RecheckExtractButtons();
        }
        public override void btnClearContent_Click(object sender, EventArgs e)
        {
            base.btnClearContent_Click(sender, e);
            RecheckExtractButtons();
        }

        /// <summary>
        /// Enables Extract only when the list is non-empty and at least one item text lacks ".sr"
        /// anywhere in it. For example, items "app.pbl" and "w_main.srw" enable it, while "a.srw"
        /// and "b.sru" alone disable it.
        /// </summary>
        private void RecheckExtractButtons()
        {
            try
            {
                if ((lvInputFilesAndFolders.Items.Count != 0) && (lvInputFilesAndFolders.Items.Cast<ListViewItem>().ToList()
                                    .Where(t => t.Text.IndexOf(".sr") != -1).ToList().Count != lvInputFilesAndFolders.Items.Count))
                {
                    btnExtract.Enabled = true;
                }
                else
                {
                    btnExtract.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                // On an exception the button keeps its previous state.
                CommonLog.WriteLog(this, ex.Message, ex.StackTrace);
            }

        }
        public override void toolStripMenuItemRemove_Click(object sender, EventArgs e)
        {
            base.toolStripMenuItemRemove_Click(sender, e);
            RecheckExtractButtons();
        }
        public override void toolStripMenuPaste_Click(object sender, EventArgs e)
        {
            base.toolStripMenuPaste_Click(sender, e);
            RecheckExtractButtons();
        }

        public void btnExtract_Click(object sender, EventArgs e)
        {
            // The collect run started below reads this flag, so it is raised before the run and
            // lowered at the end.
            CommonFileStruct.ExtractFiles = true;
            try
            {
                var ExtDirDialog = new CommonOpenFileDialog();
                // The first use starts on the Desktop.
                ExtDirDialog.InitialDirectory = (string.IsNullOrEmpty(extractPath)) ? Environment.GetFolderPath(Environment.SpecialFolder.Desktop) : extractPath;
                ExtDirDialog.IsFolderPicker = true;
                // A cancelled or blank pick skips all work and falls through to the flag reset at
                // the end.
                if (ExtDirDialog.ShowDialog() == CommonFileDialogResult.Ok && !string.IsNullOrWhiteSpace(ExtDirDialog.FileName))
                {
                    CommonFileStruct.ExtractPath = ExtDirDialog.FileName;
                    extractPath = ExtDirDialog.FileName;
                    //clear an extraction directory
                    if (Directory.Exists(CommonFileStruct.ExtractPath))
                    {
                        try
                        {
                            DirectoryInfo dir = new DirectoryInfo(CommonFileStruct.ExtractPath);
                            if (dir.GetFiles().Count() > 0 || dir.GetDirectories().Count() > 0)
                            {
                                if (MessageBox.Show("The \"Extraction path\" folder is not empty and has some folder or files.\r\nPlease be aware that all contents from  it will be cleared and it will contain extracted sources for added files ONLY.\r\n\r\nPROCEED?"
                                                    , "The \"Extraction path\" folder is not empty..."
                                                    , MessageBoxButtons.OKCancel
                                                    , MessageBoxIcon.Warning) != DialogResult.OK)
                                {
                                    CommonFileStruct.ExtractFiles = false;
                                    // This return bypasses the reset at the end, so the flag is
                                    // cleared here.
                                    return;
                                }
                            }
                            // Files are removed first, then subfolders recursively. A failure is
                            // logged, and collection still runs on a partly cleared folder.
                            foreach (FileInfo file in dir.GetFiles()) file.Delete();
                            foreach (DirectoryInfo subDirectory in dir.GetDirectories()) subDirectory.Delete(true);
                        }
                        catch (Exception exception)
                        {
                            CommonLog.WriteLog(this, exception.Message, exception.StackTrace);
                        }
                    }

                    // Reuses the inherited collect handler with the same sender and arguments;
                    // with ExtractFiles raised it writes under ExtractPath.
                    btnCollectInfo_Click(sender, e);

                    // Counts every file under the folder, subfolders included. This relies on the
                    // folder having been emptied above: with 12 expected and 12 found the success
                    // box shows, while a leftover file makes 13 and the error box shows.
                    if (CommonFileStruct.NumberOfExtractFiles == Directory.GetFiles(CommonFileStruct.ExtractPath, "*.*", SearchOption.AllDirectories).Count())
                    {
                        MessageBox.Show($"All files were successfully extracted to\r\n{CommonFileStruct.ExtractPath}" +
                                    $"\r\nNumber of files: {CommonFileStruct.NumberOfExtractFiles}",
                                  "Result information",
                                  MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show("Some files were not extracted!",
                                    "Error",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception exception)
            {
                CommonLog.WriteLog(this, exception.Message, exception.StackTrace);
            }
            // Reached after success, cancel or a caught exception.
            CommonFileStruct.ExtractFiles = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the button on the inherited start tab, initially disabled, and brings it to the
        /// front of that tab's z-order.
        /// </summary>
        private void InitializeComponent()
        {
            btnExtract = new System.Windows.Forms.Button();
            tcAnalyzingPhases.SuspendLayout();
            tpStartPage.SuspendLayout();
            SuspendLayout();
            // 
            // tpStartPage
            // 
            tpStartPage.Controls.Add(btnExtract);
            tpStartPage.Controls.SetChildIndex(lvInputFilesAndFolders, 0);
            tpStartPage.Controls.SetChildIndex(btnExtract, 0);
            // 
            // btnExtract
            // 
            btnExtract.Enabled = false;
            btnExtract.Location = new System.Drawing.Point(621, 336);
            btnExtract.Name = "btnExtract";
            btnExtract.Size = new System.Drawing.Size(105, 38);
            btnExtract.TabIndex = 26;
            btnExtract.Text = "Extract";
            btnExtract.UseVisualStyleBackColor = true;
            btnExtract.Click += new System.EventHandler(btnExtract_Click);
            // 
            // PBForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            ClientSize = new System.Drawing.Size(784, 561);
            Name = "PBForm";
            tcAnalyzingPhases.ResumeLayout(false);
            tpStartPage.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
