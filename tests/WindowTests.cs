/*
 * UI tests that build the main PBForm, feed it paths by drop, paste and key handlers, and check
 * the tabs, list groups, status text, menus, result tree and clipboard that follow. Handlers are
 * called directly with constructed event arguments. Private ones are reached through Inputs.Call.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonFunctionality;
using PBExtrAndAssessment;
using Xunit;

public class WindowTests
{
    /// <summary>
    /// A minimal window export reused by the tests that need a valid .srw on disk.
    /// </summary>
    static readonly string[] Window = { "forward", "global type w_main from window", "end type", "global w_main w_main" };

    [Fact]
    public void Start_ShowsTheFilesPageWithMenusAndExtractDisabled()
    {
        using (var form = new PBForm())
        {
            Assert.Equal("Brivotra PB Metrics", form.Text);
            // Icon sizes are compared because Icon has no value equality.
            Assert.Equal(CommonFunctionality.Properties.Resources.metrix_icon_1_all_size.Size, form.Icon.Size);
            // Only the input page exists at start. A second page appears after a collection run.
            Assert.Equal(new[] { "Files" }, form.tcAnalyzingPhases.TabPages.Cast<TabPage>().Select(p => p.Text));
            Assert.Equal(new[] { "&File", "&Report", "&About" }, form.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.False(Inputs.Find<Button>(form, "btnExtract").Enabled);
            Assert.False(Inputs.Menu(form, "mnuitmReportToolStrip", "mnuitmSaveAsToolStrip").Enabled);
        }
    }

    [Fact]
    public void AddInputs_ListsFoldersAndKnownFilesAndEnablesExtractForANonExportItem()
    {
        string folder = Inputs.NewFolder();
        string srw = Inputs.Write(folder, "w_main.srw", Window);
        string txt = Inputs.Write(folder, "notes.txt", "text");
        using (var form = new PBForm())
        {
            // The export is dropped twice along with a .txt file, and one entry is expected.
            // Duplicates and unknown extensions are therefore not listed.
            Inputs.Drop(form, srw, txt, srw);
            ListView list = form.lvInputFilesAndFolders;
            Assert.Equal(new[] { srw }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
            Assert.Equal("Files", list.Items[0].Group.Header);
            // A lone export leaves Extract disabled. Adding a folder enables it.
            Assert.False(Inputs.Find<Button>(form, "btnExtract").Enabled);

            Clipboard.SetText(folder);
            // Ctrl+V takes the clipboard text as a path to add.
            form.lv_inputFilesAndFolders_KeyUp(list, new KeyEventArgs(Keys.Control | Keys.V));
            Assert.Equal("Folders", list.Items[1].Group.Header);
            Assert.True(Inputs.Find<Button>(form, "btnExtract").Enabled);
        }
    }

    [Fact]
    public void AddInputs_WarnsOfARelativeOrMissingPath()
    {
        using (var form = new PBForm())
        {
            // A bare file name and an absolute path that does not exist each bring one "Invalid
            // path" window, and neither is listed.
            var titles = Inputs.Answering(() => Inputs.Drop(form, "w_main.srw", Path.Combine(Inputs.NewFolder(), "gone.srw")));
            Assert.Equal(new[] { "Invalid path", "Invalid path" }, titles);
            Assert.Empty(form.lvInputFilesAndFolders.Items);
        }
    }

    [Fact]
    public void EditTheList_RemovesSelectsAllAndClearsAndHidesTheResults()
    {
        string folder = Inputs.NewFolder();
        string first = Inputs.Write(folder, "w_main.srw", Window);
        string second = Inputs.Write(folder, "w_other.srw", Window);
        using (var form = new PBForm())
        {
            form.Show();
            Inputs.Drop(form, first, second);
            // Runs a full collection synchronously and adds the results page.
            form.btnCollectInfo_Click(form, null);
            Assert.Equal(2, form.tcAnalyzingPhases.TabPages.Count);

            ListView list = form.lvInputFilesAndFolders;
            list.Items[0].Selected = true;
            // The status bar names a single selected item in quotes.
            Assert.Equal("1 item is selected. \"w_main.srw\"", Inputs.Status(form));
            // Deleting an input drops the stale results page and disables Save As.
            form.lv_inputFilesAndFolders_KeyUp(list, new KeyEventArgs(Keys.Delete));
            Assert.Equal(new[] { second }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
            Assert.Single(form.tcAnalyzingPhases.TabPages);
            Assert.False(Inputs.Menu(form, "mnuitmReportToolStrip", "mnuitmSaveAsToolStrip").Enabled);

            // The folder joins the remaining file, so Ctrl+A selects two items.
            Inputs.Drop(form, folder);
            form.lv_inputFilesAndFolders_KeyUp(list, new KeyEventArgs(Keys.Control | Keys.A));
            Assert.Equal(2, list.SelectedItems.Count);
            Assert.True(Inputs.Find<Button>(form, "btnExtract").Enabled);

            Inputs.Find<Button>(form, "btnClearContent").PerformClick();
            Assert.Empty(list.Items);
            // Clearing empties the list and resets the status text to "Ready".
            Assert.Equal("Ready", Inputs.Status(form));
            Assert.False(Inputs.Find<Button>(form, "btnExtract").Enabled);
        }
    }

    [Fact]
    public void About_ShowsTheProgramsNameVersionAndCopyright()
    {
        using (var about = new About(typeof(PBForm).Assembly))
        {
            Assert.Equal("Brivotra PB Metrics\r\nVersion 1.0.0.0\r\nCopyright © Brivotra", Inputs.Find<Label>(about, "lblInfo").Text);
        }
    }

    [Fact]
    public void CollectInformation_OnAFolderOfExports_DrawsTheTreeAndTotals()
    {
        string folder = Inputs.NewFolder();
        Inputs.Write(folder, "w_main.srw", Window);
        Inputs.Write(folder, "n_calc.sru", "// calculator", "global type n_calc from nonvisualobject", "", "end type");
        // An error is logged before collecting so the log button is shown afterwards.
        CommonLog.WriteLog(this, "a logged error", "");
        using (var form = new PBForm())
        {
            form.Show();
            Inputs.Drop(form, folder);
            form.btnCollectInfo_Click(form, null);

            // The run switches to the results page.
            Assert.Equal(1, form.tcAnalyzingPhases.SelectedIndex);
            Assert.True(Inputs.Find<Button>(form, "viewLogBtn").Visible);
            TreeView tree = Inputs.Find<TreeView>(form, "tvOutputFiles");
            TreeNode files = tree.Nodes["Separate Files"];
            Assert.Equal("Extracted Files: (2)", files.Text);
            // Names are sorted before comparison so the test does not depend on the tree's order.
            Assert.Equal(new[] { "n_calc.sru", "w_main.srw" }, files.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
            Assert.True(Inputs.Menu(form, "mnuitmReportToolStrip", "mnuitmSaveAsToolStrip").Enabled);

            // Reads the form's Cdi field by reflection. The totals follow from two 4-line exports,
            // each with an empty line after its final CRLF: 10 lines, 1 comment, and 3 empty lines
            // (two trailing, one blank).
            string info = ((CollectingPBInfo)Inputs.Field(form, "Cdi")).GetInfo();
            Assert.Contains("Total files searched: 2", info);
            Assert.Contains("Total lines of code number: 10", info);
            Assert.Contains("Total commented lines number: 1", info);
            Assert.Contains("Total empty lines number: 3", info);
        }
    }

    [Fact]
    public void CollectInformation_OnAnEmptyList_AsksForFiles()
    {
        using (var form = new PBForm())
        {
            // With nothing listed, collecting shows one "Warning" window and adds no results page.
            Assert.Equal(new[] { "Warning" }, Inputs.Answering(() => form.btnCollectInfo_Click(form, null)));
            Assert.Single(form.tcAnalyzingPhases.TabPages);
        }
    }

    [Fact]
    public void Tree_ShowsTheClickedOrSteppedNodesPathAndCopiesIt()
    {
        string folder = Inputs.NewFolder();
        Inputs.Write(folder, "w_main.srw", Window);
        Inputs.Write(folder, "w_other.srw", Window);
        using (var form = new PBForm())
        {
            form.Show();
            Inputs.Drop(form, folder);
            form.btnCollectInfo_Click(form, null);
            TreeView tree = Inputs.Find<TreeView>(form, "tvOutputFiles");
            TreeNode first = tree.Nodes["Separate Files"].Nodes[0], second = tree.Nodes["Separate Files"].Nodes[1];

            // A left click on a file node puts its full path, the folder plus the node text, in
            // the status bar.
            Inputs.Call(form, "tvOutputFiles_NodeMouseClick", tree, new TreeNodeMouseClickEventArgs(first, MouseButtons.Left, 1, 0, 0));
            Assert.Equal(Path.Combine(folder, first.Text), Inputs.Status(form));
            // The copy items sit on the input list's context menu, yet they copy what the last
            // tree node showed.
            form.lvInputFilesAndFolders.ContextMenuStrip.Items["toolStripMenuPathItem"].PerformClick();
            Assert.Equal(Path.Combine(folder, first.Text), Clipboard.GetText());

            tree.SelectedNode = second;
            // Stepping with the Down key takes the tree's SelectedNode, which is set just above.
            Inputs.Call(form, "tvOutputFiles_KeyUp", tree, new KeyEventArgs(Keys.Down));
            Assert.Equal(Path.Combine(folder, second.Text), Inputs.Status(form));
            form.lvInputFilesAndFolders.ContextMenuStrip.Items["toolStripMenuItemName"].PerformClick();
            Assert.Equal(second.Text, Clipboard.GetText());
        }
    }

    [Fact]
    public void Exit_ClosesTheWindow()
    {
        // No using block here, because Exit should itself dispose the window. Closing a shown
        // non-modal form disposes it, which IsDisposed confirms.
        var form = new PBForm();
        form.Show();
        Inputs.Menu(form, "mnuitmFileToolStrip", "mnuitmExitToolStrip").PerformClick();
        Assert.True(form.IsDisposed);
    }
}
