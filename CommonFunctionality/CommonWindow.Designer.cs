using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ClosedXML.Excel;
using CommonFunctionality.Properties;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace CommonFunctionality
{
    public partial class CommonWindow<T, V> : Form where T : CollectingBaseInfo<V> where V : CommonFileStruct
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tcAnalyzingPhases = new System.Windows.Forms.TabControl();
            this.tpStartPage = new System.Windows.Forms.TabPage();
            this.btnCollectInfo = new System.Windows.Forms.Button();
            this.btnAddProjectPath = new System.Windows.Forms.Button();
            this.btnClearContent = new System.Windows.Forms.Button();
            this.btnAddFolder = new System.Windows.Forms.Button();
            this.btnAddFiles = new System.Windows.Forms.Button();
            this.lvInputFilesAndFolders = new System.Windows.Forms.ListView();
            this.contextMenuStripPath = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemName = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuPathItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuClearContent = new System.Windows.Forms.ToolStripMenuItem();
            this.tpTreeViewPage = new System.Windows.Forms.TabPage();
            this.viewLogBtn = new System.Windows.Forms.Button();
            this.wbBrowser = new System.Windows.Forms.WebBrowser();
            this.chckBoxSaveAndOpen = new System.Windows.Forms.CheckBox();
            this.btnReportGeneration = new System.Windows.Forms.Button();
            this.tvOutputFiles = new System.Windows.Forms.TreeView();
            this.ofdOpenFile = new System.Windows.Forms.OpenFileDialog();
            this.tsStatusBar = new System.Windows.Forms.StatusStrip();
            this.tslblStatusBar = new System.Windows.Forms.ToolStripStatusLabel();
            this.mnuCommonWindow = new System.Windows.Forms.MenuStrip();
            this.mnuitmFileToolStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuitmAddFilesToolStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuitmAddFolderToolStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuitmAddProjectPathToolStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.mnutsSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuitmClearContentToolStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.mnutsSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuitmExitToolStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuitmReportToolStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuitmSaveAsToolStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuitmAboutToolStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.sfdAddFile = new System.Windows.Forms.SaveFileDialog();
            System.Windows.Forms.ColumnHeader lvFileName;
            this.tcAnalyzingPhases.SuspendLayout();
            this.tpStartPage.SuspendLayout();
            this.contextMenuStripPath.SuspendLayout();
            this.tpTreeViewPage.SuspendLayout();
            this.tsStatusBar.SuspendLayout();
            this.mnuCommonWindow.SuspendLayout();
            this.SuspendLayout();

            // lvFileName
            lvFileName = new System.Windows.Forms.ColumnHeader();
            lvFileName.Text = "";
            lvFileName.Width = 474;

            // tcAnalyzingPhases
            this.tcAnalyzingPhases.Controls.Add(this.tpStartPage);
            this.tcAnalyzingPhases.Location = new System.Drawing.Point(12, 27);
            this.tcAnalyzingPhases.Name = "tcAnalyzingPhases";
            this.tcAnalyzingPhases.SelectedIndex = 0;
            this.tcAnalyzingPhases.Size = new System.Drawing.Size(757, 509);
            this.tcAnalyzingPhases.TabIndex = 0;

            // tpStartPage

            this.tpStartPage.AllowDrop = true;
            this.tpStartPage.Controls.Add(this.btnCollectInfo);
            this.tpStartPage.Controls.Add(this.btnAddProjectPath);
            this.tpStartPage.Controls.Add(this.btnClearContent);
            this.tpStartPage.Controls.Add(this.btnAddFolder);
            this.tpStartPage.Controls.Add(this.btnAddFiles);
            this.tpStartPage.Controls.Add(this.lvInputFilesAndFolders);
            this.tpStartPage.Location = new System.Drawing.Point(4, 22);
            this.tpStartPage.Name = "tpStartPage";
            this.tpStartPage.Padding = new System.Windows.Forms.Padding(3);
            this.tpStartPage.Size = new System.Drawing.Size(749, 483);
            this.tpStartPage.TabIndex = 0;
            this.tpStartPage.Text = "Files";
            this.tpStartPage.UseVisualStyleBackColor = true;

            // btnCollectInfo
            this.btnCollectInfo.Location = new System.Drawing.Point(621, 382);
            this.btnCollectInfo.Name = "btnCollectInfo";
            this.btnCollectInfo.Size = new System.Drawing.Size(105, 38);
            this.btnCollectInfo.TabIndex = 25;
            this.btnCollectInfo.Text = "Collect Information";
            this.btnCollectInfo.UseVisualStyleBackColor = true;
            this.btnCollectInfo.Click += new System.EventHandler(this.btnCollectInfo_Click);

            // btnAddProjectPath
            this.btnAddProjectPath.Anchor = ((System.Windows.Forms.AnchorStyles)
                    ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddProjectPath.Location = new System.Drawing.Point(621, 154);
            this.btnAddProjectPath.Name = "btnAddProjectPath";
            this.btnAddProjectPath.Size = new System.Drawing.Size(105, 38);
            this.btnAddProjectPath.TabIndex = 24;
            this.btnAddProjectPath.Text = "Add project folder";
            this.btnAddProjectPath.UseVisualStyleBackColor = true;
            this.btnAddProjectPath.Visible = false;
            this.btnAddProjectPath.Click += new System.EventHandler(this.btnAddProjectPath_Click);

            // btnClearContent
            this.btnClearContent.Anchor = ((System.Windows.Forms.AnchorStyles)
                ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearContent.Location = new System.Drawing.Point(621, 110);
            this.btnClearContent.Name = "btnClearContent";
            this.btnClearContent.Size = new System.Drawing.Size(105, 38);
            this.btnClearContent.TabIndex = 24;
            this.btnClearContent.Text = "Clear content";
            this.btnClearContent.UseVisualStyleBackColor = true;
            this.btnClearContent.Click += new System.EventHandler(this.btnClearContent_Click);

            // btnAddFolder
            this.btnAddFolder.Anchor = ((System.Windows.Forms.AnchorStyles)
                ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddFolder.Location = new System.Drawing.Point(621, 66);
            this.btnAddFolder.Name = "btnAddFolder";
            this.btnAddFolder.Size = new System.Drawing.Size(105, 38);
            this.btnAddFolder.TabIndex = 23;
            this.btnAddFolder.Text = "Add folder...";
            this.btnAddFolder.UseVisualStyleBackColor = true;
            this.btnAddFolder.Click += new System.EventHandler(this.btnAddFolder_Click);

            // btnAddFiles
            this.btnAddFiles.Anchor = ((System.Windows.Forms.AnchorStyles)
                ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddFiles.Location = new System.Drawing.Point(621, 22);
            this.btnAddFiles.Name = "btnAddFiles";
            this.btnAddFiles.Size = new System.Drawing.Size(105, 38);
            this.btnAddFiles.TabIndex = 22;
            this.btnAddFiles.Text = "Add files...";
            this.btnAddFiles.UseVisualStyleBackColor = true;
            this.btnAddFiles.Click += new System.EventHandler(this.btnAddFiles_Click);

            // lvInputFilesAndFolders
            this.lvInputFilesAndFolders.AllowDrop = true;
            this.lvInputFilesAndFolders.BackgroundImage = Resources.NewBackground;
            this.lvInputFilesAndFolders.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            lvFileName});
            this.lvInputFilesAndFolders.ContextMenuStrip = this.contextMenuStripPath;
            System.Windows.Forms.ListViewGroup listViewGroupFoldersGroup = new System.Windows.Forms.ListViewGroup("Folders", System.Windows.Forms.HorizontalAlignment.Left);
            listViewGroupFoldersGroup.Header = "Folders";
            listViewGroupFoldersGroup.Name = "lvFoldersGroup";
            System.Windows.Forms.ListViewGroup listViewGroupFilesGroup = new System.Windows.Forms.ListViewGroup("Files", System.Windows.Forms.HorizontalAlignment.Left);
            listViewGroupFilesGroup.Header = "Files";
            listViewGroupFilesGroup.Name = "lvFilesGroup";
            this.lvInputFilesAndFolders.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroupFoldersGroup,
            listViewGroupFilesGroup});
            this.lvInputFilesAndFolders.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvInputFilesAndFolders.HideSelection = false;
            this.lvInputFilesAndFolders.Location = new System.Drawing.Point(20, 20);
            this.lvInputFilesAndFolders.Name = "lvInputFilesAndFolders";
            this.lvInputFilesAndFolders.ShowItemToolTips = true;
            this.lvInputFilesAndFolders.Size = new System.Drawing.Size(595, 400);
            this.lvInputFilesAndFolders.TabIndex = 21;
            this.lvInputFilesAndFolders.UseCompatibleStateImageBehavior = false;
            this.lvInputFilesAndFolders.View = System.Windows.Forms.View.Details;
            this.lvInputFilesAndFolders.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lv_inputFilesAndFolders_ItemSelectionChanged);
            this.lvInputFilesAndFolders.DragDrop += new System.Windows.Forms.DragEventHandler(this.lv_inputFilesAndFolders_DragDrop);
            this.lvInputFilesAndFolders.DragEnter += new System.Windows.Forms.DragEventHandler(this.lv_inputFilesAndFolders_DragEnter);
            this.lvInputFilesAndFolders.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lv_inputFilesAndFolders_KeyUp);
            // contextMenuStripPath
            this.contextMenuStripPath.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.contextMenuStripPath.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemName,
            this.toolStripMenuPathItem,
            this.toolStripMenuItemRemove,
            this.toolStripMenuPaste,
            this.toolStripMenuClearContent});
            this.contextMenuStripPath.Name = "contextMenuStripPath";
            this.contextMenuStripPath.Size = new System.Drawing.Size(146, 114);
            this.contextMenuStripPath.Opening += new System.ComponentModel.CancelEventHandler(this.openCM);
            // toolStripMenuItemName
            this.toolStripMenuItemName.Name = "toolStripMenuItemName";
            this.toolStripMenuItemName.Size = new System.Drawing.Size(145, 22);
            this.toolStripMenuItemName.Text = "Copy name";
            this.toolStripMenuItemName.Click += new System.EventHandler(this.toolStripMenuItemName_Click);
            // toolStripMenuPathItem
            this.toolStripMenuPathItem.Name = "toolStripMenuPathItem";
            this.toolStripMenuPathItem.Size = new System.Drawing.Size(145, 22);
            this.toolStripMenuPathItem.Text = "Copy path";
            this.toolStripMenuPathItem.Click += new System.EventHandler(this.toolStripMenuItemPath_Click);
            // toolStripMenuItemRemove
            this.toolStripMenuItemRemove.Name = "toolStripMenuItemRemove";
            this.toolStripMenuItemRemove.Size = new System.Drawing.Size(145, 22);
            this.toolStripMenuItemRemove.Text = "Remove";
            this.toolStripMenuItemRemove.Click += new System.EventHandler(this.toolStripMenuItemRemove_Click);
            // toolStripMenuPaste
            this.toolStripMenuPaste.Name = "toolStripMenuPaste";
            this.toolStripMenuPaste.Size = new System.Drawing.Size(145, 22);
            this.toolStripMenuPaste.Text = "Paste";
            this.toolStripMenuPaste.Click += new System.EventHandler(this.toolStripMenuPaste_Click);
            // toolStripMenuClearContent
            this.toolStripMenuClearContent.Name = "toolStripMenuClearContent";
            this.toolStripMenuClearContent.Size = new System.Drawing.Size(145, 22);
            this.toolStripMenuClearContent.Text = "Clear content";
            this.toolStripMenuClearContent.Click += new System.EventHandler(this.toolStripMenuClearContent_Click);
            // tpTreeViewPage
            this.tpTreeViewPage.Controls.Add(this.viewLogBtn);
            this.tpTreeViewPage.Controls.Add(this.wbBrowser);
            this.tpTreeViewPage.Controls.Add(this.chckBoxSaveAndOpen);
            this.tpTreeViewPage.Controls.Add(this.btnReportGeneration);
            this.tpTreeViewPage.Controls.Add(this.tvOutputFiles);
            this.tpTreeViewPage.Location = new System.Drawing.Point(4, 22);
            this.tpTreeViewPage.Name = "tpTreeViewPage";
            this.tpTreeViewPage.Padding = new System.Windows.Forms.Padding(3);
            this.tpTreeViewPage.Size = new System.Drawing.Size(749, 483);
            this.tpTreeViewPage.TabIndex = 1;
            this.tpTreeViewPage.Text = "Tree view";
            this.tpTreeViewPage.UseVisualStyleBackColor = true;
            // viewLogBtn
            this.viewLogBtn.Location = new System.Drawing.Point(650, 305);
            this.viewLogBtn.Name = "viewLogBtn";
            this.viewLogBtn.Size = new System.Drawing.Size(92, 49);
            this.viewLogBtn.TabIndex = 20;
            this.viewLogBtn.Text = "Open metrics LOG";
            this.viewLogBtn.UseVisualStyleBackColor = true;
            this.viewLogBtn.Visible = false;
            this.viewLogBtn.Click += new System.EventHandler(this.viewLogBtn_Click);
            // wbBrowser
            this.wbBrowser.Location = new System.Drawing.Point(155, 6);
            this.wbBrowser.Name = "wbBrowser";
            this.wbBrowser.Size = new System.Drawing.Size(490, 432);
            this.wbBrowser.TabIndex = 19;
            // chckBoxSaveAndOpen
            this.chckBoxSaveAndOpen.AutoSize = true;
            this.chckBoxSaveAndOpen.Checked = true;
            this.chckBoxSaveAndOpen.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chckBoxSaveAndOpen.Location = new System.Drawing.Point(650, 360);
            this.chckBoxSaveAndOpen.Name = "chckBoxSaveAndOpen";
            this.chckBoxSaveAndOpen.Size = new System.Drawing.Size(102, 17);
            this.chckBoxSaveAndOpen.TabIndex = 12;
            this.chckBoxSaveAndOpen.Text = "Open after save";
            this.chckBoxSaveAndOpen.UseVisualStyleBackColor = true;
            // btnReportGeneration
            this.btnReportGeneration.Location = new System.Drawing.Point(650, 380);
            this.btnReportGeneration.Name = "btnReportGeneration";
            this.btnReportGeneration.Size = new System.Drawing.Size(95, 55);
            this.btnReportGeneration.TabIndex = 17;
            this.btnReportGeneration.Text = "Save report as...";
            this.btnReportGeneration.UseVisualStyleBackColor = true;
            this.btnReportGeneration.Click += new System.EventHandler(this.btnReportGeneration_Click);
            // tvOutputFiles
            this.tvOutputFiles.AllowDrop = true;
            this.tvOutputFiles.Location = new System.Drawing.Point(6, 6);
            this.tvOutputFiles.Name = "tvOutputFiles";
            this.tvOutputFiles.Size = new System.Drawing.Size(145, 429);
            this.tvOutputFiles.TabIndex = 16;
            this.tvOutputFiles.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvOutputFiles_NodeMouseClick);
            this.tvOutputFiles.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tvOutputFiles_KeyUp);
            // tsStatusBar
            this.tsStatusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.tslblStatusBar });
            this.tsStatusBar.Location = new System.Drawing.Point(0, 539);
            this.tsStatusBar.Name = "tsStatusBar";
            this.tsStatusBar.Size = new System.Drawing.Size(784, 22);
            this.tsStatusBar.SizingGrip = false;
            this.tsStatusBar.TabIndex = 27;
            // tslblStatusBar
            this.tslblStatusBar.Name = "tslblStatusBar";
            this.tslblStatusBar.Size = new System.Drawing.Size(769, 17);
            this.tslblStatusBar.Spring = true;
            this.tslblStatusBar.Text = "Ready";
            this.tslblStatusBar.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // mnuCommonWindow
            this.mnuCommonWindow.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuitmFileToolStrip,
            this.mnuitmReportToolStrip,
            this.mnuitmAboutToolStrip});
            this.mnuCommonWindow.Location = new System.Drawing.Point(0, 0);
            this.mnuCommonWindow.Name = "mnuCommonWindow";
            this.mnuCommonWindow.Size = new System.Drawing.Size(784, 24);
            this.mnuCommonWindow.TabIndex = 28;
            // mnuitmFileToolStrip
            this.mnuitmFileToolStrip.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuitmAddFilesToolStrip,
            this.mnuitmAddFolderToolStrip,
            this.mnuitmAddProjectPathToolStrip,
            this.mnutsSeparator1,
            this.mnuitmClearContentToolStrip,
            this.mnutsSeparator2,
            this.mnuitmExitToolStrip});
            this.mnuitmFileToolStrip.Name = "mnuitmFileToolStrip";
            this.mnuitmFileToolStrip.ShortcutKeys = System.Windows.Forms.Keys.F | System.Windows.Forms.Keys.Alt;
            this.mnuitmFileToolStrip.Size = new System.Drawing.Size(37, 20);
            this.mnuitmFileToolStrip.Text = "&File";
            // mnuitmAddFilesToolStrip
            this.mnuitmAddFilesToolStrip.Name = "mnuitmAddFilesToolStrip";
            this.mnuitmAddFilesToolStrip.Size = new System.Drawing.Size(172, 22);
            this.mnuitmAddFilesToolStrip.Text = "Add files...";
            this.mnuitmAddFilesToolStrip.Click += new System.EventHandler(this.mnuitmAddFilesToolStrip_Click);
            // mnuitmAddFolderToolStrip
            this.mnuitmAddFolderToolStrip.Name = "mnuitmAddFolderToolStrip";
            this.mnuitmAddFolderToolStrip.Size = new System.Drawing.Size(172, 22);
            this.mnuitmAddFolderToolStrip.Text = "Add folder...";
            this.mnuitmAddFolderToolStrip.Click += new System.EventHandler(this.mnuitmAddFolderToolStrip_Click);
            // mnuitmAddProjectPathToolStrip
            this.mnuitmAddProjectPathToolStrip.Name = "mnuitmAddProjectPathToolStrip";
            this.mnuitmAddProjectPathToolStrip.Size = new System.Drawing.Size(172, 22);
            this.mnuitmAddProjectPathToolStrip.Text = "Add project path...";
            this.mnuitmAddProjectPathToolStrip.Visible = false;
            this.mnuitmAddProjectPathToolStrip.Click += new System.EventHandler(this.mnuitmAddProjectPathToolStrip_Click);
            // mnutsSeparator1
            this.mnutsSeparator1.Name = "mnutsSeparator1";
            this.mnutsSeparator1.Size = new System.Drawing.Size(169, 6);
            // mnuitmClearContentToolStrip
            this.mnuitmClearContentToolStrip.Name = "mnuitmClearContentToolStrip";
            this.mnuitmClearContentToolStrip.Size = new System.Drawing.Size(172, 22);
            this.mnuitmClearContentToolStrip.Text = "Clear content";
            this.mnuitmClearContentToolStrip.Click += new System.EventHandler(this.mnuitmClearContentToolStrip_Click);
            // mnutsSeparator2
            this.mnutsSeparator2.Name = "mnutsSeparator2";
            this.mnutsSeparator2.Size = new System.Drawing.Size(169, 6);
            // mnuitmExitToolStrip
            this.mnuitmExitToolStrip.Name = "mnuitmExitToolStrip";
            this.mnuitmExitToolStrip.ShortcutKeys = System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Alt;
            this.mnuitmExitToolStrip.Size = new System.Drawing.Size(172, 22);
            this.mnuitmExitToolStrip.Text = "E&xit";
            this.mnuitmExitToolStrip.Click += new System.EventHandler(this.mnuitmExitToolStrip_Click);
            // mnuitmReportToolStrip
            this.mnuitmReportToolStrip.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuitmSaveAsToolStrip });
            this.mnuitmReportToolStrip.Name = "mnuitmReportToolStrip";
            this.mnuitmReportToolStrip.ShortcutKeys = System.Windows.Forms.Keys.R | System.Windows.Forms.Keys.Alt;
            this.mnuitmReportToolStrip.Size = new System.Drawing.Size(54, 20);
            this.mnuitmReportToolStrip.Text = "&Report";
            // mnuitmSaveAsToolStrip
            this.mnuitmSaveAsToolStrip.Enabled = false;
            this.mnuitmSaveAsToolStrip.Name = "mnuitmSaveAsToolStrip";
            this.mnuitmSaveAsToolStrip.ShortcutKeys = System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Alt;
            this.mnuitmSaveAsToolStrip.Size = new System.Drawing.Size(157, 22);
            this.mnuitmSaveAsToolStrip.Text = "&Save as...";
            this.mnuitmSaveAsToolStrip.Click += new System.EventHandler(this.mnuitmSaveAsToolStrip_Click);
            // mnuitmAboutToolStrip
            this.mnuitmAboutToolStrip.Name = "mnuitmAboutToolStrip";
            this.mnuitmAboutToolStrip.Size = new System.Drawing.Size(52, 20);
            this.mnuitmAboutToolStrip.Text = "&About";
            this.mnuitmAboutToolStrip.Click += new System.EventHandler(this.mnuitmAboutToolStrip_Click);
            // CommonWindow
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.tsStatusBar);
            this.Controls.Add(this.mnuCommonWindow);
            this.Controls.Add(this.tcAnalyzingPhases);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.mnuCommonWindow;
            this.MaximizeBox = false;
            this.Name = "CommonWindow";
            this.Text = "CommonWindow";
            this.tcAnalyzingPhases.ResumeLayout(false);
            this.tpStartPage.ResumeLayout(false);
            this.contextMenuStripPath.ResumeLayout(false);
            this.tpTreeViewPage.ResumeLayout(false);
            this.tpTreeViewPage.PerformLayout();
            this.tsStatusBar.ResumeLayout(false);
            this.tsStatusBar.PerformLayout();
            this.mnuCommonWindow.ResumeLayout(false);
            this.mnuCommonWindow.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public System.Windows.Forms.TabControl tcAnalyzingPhases;
        public System.Windows.Forms.TabPage tpStartPage;
        private System.Windows.Forms.TabPage tpTreeViewPage;
        private System.Windows.Forms.Button btnCollectInfo;
        private System.Windows.Forms.Button btnAddProjectPath;
        private System.Windows.Forms.Button btnClearContent;
        private System.Windows.Forms.Button btnAddFolder;
        private System.Windows.Forms.Button btnAddFiles;
        public System.Windows.Forms.ListView lvInputFilesAndFolders;
        private System.Windows.Forms.OpenFileDialog ofdOpenFile;
        private System.Windows.Forms.CheckBox chckBoxSaveAndOpen;
        private System.Windows.Forms.Button btnReportGeneration;
        private System.Windows.Forms.TreeView tvOutputFiles;
        private System.Windows.Forms.StatusStrip tsStatusBar;
        private System.Windows.Forms.ToolStripStatusLabel tslblStatusBar;
        private System.Windows.Forms.MenuStrip mnuCommonWindow;
        private System.Windows.Forms.ToolStripMenuItem mnuitmFileToolStrip;
        private System.Windows.Forms.ToolStripMenuItem mnuitmAddFilesToolStrip;
        private System.Windows.Forms.ToolStripMenuItem mnuitmAddFolderToolStrip;
        private System.Windows.Forms.ToolStripMenuItem mnuitmAddProjectPathToolStrip;
        private System.Windows.Forms.ToolStripSeparator mnutsSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mnuitmClearContentToolStrip;
        private System.Windows.Forms.ToolStripSeparator mnutsSeparator2;
        private System.Windows.Forms.ToolStripMenuItem mnuitmExitToolStrip;
        private System.Windows.Forms.SaveFileDialog sfdAddFile;
        private System.Windows.Forms.ToolStripMenuItem mnuitmReportToolStrip;
        private System.Windows.Forms.ToolStripMenuItem mnuitmSaveAsToolStrip;
        private System.Windows.Forms.WebBrowser wbBrowser;
        private System.Windows.Forms.ToolStripMenuItem mnuitmAboutToolStrip;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripPath;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuPathItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemRemove;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemName;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuPaste;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuClearContent;
        private System.Windows.Forms.Button viewLogBtn;
    }
}
