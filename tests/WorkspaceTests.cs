/*
 * Runs the program's collection stages on one on-disk workspace and checks what each stage yields.
 * The checks cover the tree, line counts, DLL and control lists, embedded SQL, references, both
 * reports and extraction. xUnit makes a new instance per test, so the constructor rewrites the
 * fixture in a fresh folder every time. Collect opens the progress window modally. It returns once
 * the run has closed that window, and CVI stays null if nothing was found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using CommonFunctionality;
using PBExtrAndAssessment;
using Xunit;

/// <summary>
/// A workspace with one target whose LibList names an ANSI library, a Unicode library and one
/// that is missing, plus an export added on its own, run through the program's own stages.
/// </summary>
public class WorkspaceTests
{
    /// <summary>
    /// Joins with CRLF and a final CRLF, as Inputs.Write does, for texts stored inside libraries.
    /// </summary>
    static string Lines(params string[] lines) => string.Join("\r\n", lines) + "\r\n";

    static readonly string App = Lines("forward", "global type app from application", "end type", "end forward", "", "event open;open(w_main)", "end event");
    /// <summary>
    /// Has a prototypes block naming a DLL, one line comment and a static SELECT. These feed the
    /// DLL list, the comment count and the E-SQL checks.
    /// </summary>
    static readonly string Main = Lines("forward", "global type w_main from window", "end type", "type cb_ok from commandbutton within w_main", "end type", "end forward",
        "", "type prototypes", "function long GetTickCount() library \"kernel32.dll\"", "end prototypes", "",
        "event open;long ll_count", "// how many orders", "SELECT count(*) INTO :ll_count FROM orders;", "end event");
    /// <summary>
    /// No other source names u_orphan, so it is expected to stay unreferenced.
    /// </summary>
    static readonly string Orphan = Lines("forward", "global type u_orphan from userobject", "end type", "end forward");
    /// <summary>
    /// A DataWindow with a retrieve statement and text and column controls.
    /// </summary>
    static readonly string List = Lines("release 12;", "datawindow(units=0 )", "table(column=(type=long name=id dbname=\"orders.id\" )",
        " retrieve=\"SELECT id FROM orders\" update=\"orders\")", "text(name=t_1 )", "column(name=id )");
    /// <summary>
    /// Builds dynamic SQL for EXECUTE IMMEDIATE. Its quotes and "&lt;" are what the HTML test
    /// expects to see escaped.
    /// </summary>
    static readonly string Log = Lines("global type n_log from nonvisualobject", "end type", "",
        "public subroutine of_write (string as_text);string ls_sql", "ls_sql = \"INSERT INTO log VALUES ('\" + as_text + \"')\"",
        "EXECUTE IMMEDIATE :ls_sql + \" WHERE id < 5\";", "end subroutine");

    readonly string folder = Inputs.NewFolder();
    readonly string workspace, extra;

    public WorkspaceTests()
    {
        // The workspace lists a single target, app.pbt.
        workspace = Inputs.Write(folder, "ws.pbw", "Save Format v3.0(19990112)", "@begin Unchecked", "@end;", "@begin Targets", " 0 \"app.pbt\";", "@end;", "DefaultTarget \"app.pbt\";");
        // gone.pbl is named in LibList but never written, so it is reported as missed.
        Inputs.Write(folder, "app.pbt", "Save Format v3.0(19990112)", "appname \"app\";", "applib \"main.pbl\";", "LibList \"main.pbl;uni.pbl;gone.pbl\";", "Type \"pb\";");
        // The ANSI library holds three objects and the Unicode library below holds two.
        Inputs.WritePbl(folder, "main.pbl", false, ("app.sra", App), ("w_main.srw", Main), ("u_orphan.sru", Orphan));
        Inputs.WritePbl(folder, "uni.pbl", true, ("d_list.srd", List), ("n_log.sru", Log));
        // Written in another folder so it is only picked up as a separate file, never through the
        // workspace folder.
        extra = Inputs.Write(Inputs.NewFolder(), "w_extra.srw", "forward", "global type w_extra from window", "end type", "end forward");
    }

    static CollectingPBInfo Collect(params string[] paths)
    {
        // ShowDialog returns after the window's Shown handler has run every stage and closed it.
        // projectPath is passed as null.
        using (var progress = new AnalyzingProgress<CollectingPBInfo>(paths.ToList(), null))
        {
            progress.ShowDialog();
            return progress.CVI;
        }
    }

    /// <summary>
    /// Single throws unless exactly one collected file has that name.
    /// </summary>
    static PBFile File(CollectingPBInfo info, string fullName) => info.AllFiles.Single(f => f.FullName == fullName);

    [Fact]
    public void CollectInformation_OnACrlfWorkspace_MeasuresEveryLibraryObject()
    {
        CollectingPBInfo info = Collect(workspace, extra);
        var tree = new TreeView();
        info.DrawTree(tree);

        TreeNode ws = tree.Nodes["Workspaces"].Nodes.Cast<TreeNode>().Single();
        TreeNode target = ws.Nodes.Cast<TreeNode>().Single();
        Assert.Equal("app: (3)", target.Text);
        Assert.Equal(new[] { "main: (3)", "uni: (2)", "gone (missed)" }, target.Nodes.Cast<TreeNode>().Select(n => n.Text));
        Assert.Equal(new[] { "app.sra", "w_main.srw", "u_orphan.sru" }, target.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
        Assert.Equal(new[] { "d_list.srd", "n_log.sru" }, target.Nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Text));
        // The missing library is also listed under Missed Nodes.
        Assert.Equal("gone (missed)", tree.Nodes["Missed Nodes"].Nodes[0].Nodes[0].Text);
        Assert.Equal("Extracted Files: (1)", tree.Nodes["Separate Files"].Text);

        PBFile main = File(info, "w_main.srw");
        // 18 is the 15 written lines, the empty line after the last CRLF and two more lines,
        // matching the two header lines the extraction test expects before an object's text. Empty
        // lines are the 2 blanks plus the trailing one, and 18-3-1 leaves 14.
        Assert.Equal((18, 3, 1, 14), (main.FullLoc, main.EmptyLinesLoc, main.CommentsLoc, main.CleanCodeLoc));
        PBFile log = File(info, "n_log.sru");
        // The log object's 7 lines plus the same 3 extra give 10. Empty lines are its one blank
        // plus the trailing one, and no line is a comment.
        Assert.Equal((10, 2, 0, 8), (log.FullLoc, log.EmptyLinesLoc, log.CommentsLoc, log.CleanCodeLoc));

        Assert.Equal(new[] { "kernel32.dll" }, main.ListDLL);
        // Intersect keeps the order of AllControlTypes, so this also checks the order in which the
        // types were found.
        Assert.Equal(new[] { "commandbutton", "text", "column" }, info.AllControlTypes.Intersect(new[] { "commandbutton", "text", "column" }));
        // Expected in collection order: the window's SELECT and the DataWindow's retrieve are
        // static, and the log object's EXECUTE IMMEDIATE is dynamic.
        Assert.Equal(new[] { ("w_main.srw", false), ("d_list.srd", false), ("n_log.sru", true) }, info.embeddedSQL.Select(s => (s.fileName, s.isDyn)));
        // app opens w_main, so w_main is referenced, while nothing names u_orphan.
        Assert.False(File(info, "u_orphan.sru").IsReferenced);
        Assert.True(main.IsReferenced);
    }

    [Fact]
    public void CollectInformation_MarksAnObjectThatNoOtherNames_AtTheEndOfItsLibrary()
    {
        // The library is given on its own, without the workspace, and references are still judged
        // inside it.
        CollectingPBInfo info = Collect(Path.Combine(folder, "main.pbl"));
        Assert.False(File(info, "u_orphan.sru").IsReferenced);
        Assert.True(File(info, "w_main.srw").IsReferenced);
    }

    [Fact]
    public void CollectInformation_KeepsAnObjectUsedFromAnotherLibraryOfTheWorkspace_Referenced()
    {
        // References cross libraries here. app opens w_other in the Unicode library, w_other opens
        // w_main, and w_main calls f_helper. Nothing names n_unused.
        string root = Inputs.NewFolder(), lib = Path.Combine(root, "lib");
        Directory.CreateDirectory(lib);
        string ws = Inputs.Write(root, "ws.pbw", "Save Format v3.0(19990112)", "@begin Targets", " 0 \"app.pbt\";", "@end;");
        // The C# literal writes doubled backslashes into the target file, and the library paths
        // are relative to its folder.
        Inputs.Write(root, "app.pbt", "Save Format v3.0(19990112)", "appname \"app\";", "LibList \"lib\\\\app.pbl;lib\\\\uni.pbl\";");
        Inputs.WritePbl(lib, "app.pbl", false, ("app.sra", Lines("global type app from application", "end type", "event open;open(w_other)", "end event")),
            ("w_main.srw", Lines("global type w_main from window", "end type", "event open;f_helper(\"x\")", "end event")),
            ("f_helper.srf", Lines("global function integer f_helper (string as_text);return 1", "end function")),
            ("n_unused.sru", Lines("global type n_unused from nonvisualobject", "end type")));
        Inputs.WritePbl(lib, "uni.pbl", true, ("w_other.srw", Lines("global type w_other from window", "end type", "event open;open(w_main)", "end event")));

        CollectingPBInfo info = Collect(ws);
        Assert.Equal(new[] { "app.sra", "f_helper.srf", "w_main.srw", "w_other.srw" },
            info.AllFiles.Where(f => f.FileExtension.IsNeededForAnalysis && f.IsReferenced).Select(f => f.FullName).OrderBy(n => n));
        Assert.False(File(info, "n_unused.sru").IsReferenced);
    }

    [Fact]
    public void CollectInformation_CountsAFilePickedAloneAndThroughItsFolderOnce()
    {
        // The file is given both inside its folder and alone, and it must be counted only once.
        CollectingPBInfo info = Collect(Path.GetDirectoryName(extra), extra);
        Assert.Single(info.AllFiles);
    }

    [Fact]
    public void HtmlReport_HoldsTheWorkspaceFigures()
    {
        CollectingPBInfo info = Collect(workspace, extra);
        info.DrawTree(new TreeView());
        // The HTML is assembled in order, start, body, end, before GetHTML reads it.
        info.Report.StartHTML();
        info.Report.AllFilesInfo();
        info.Report.EndHTML();
        string html = info.Report.GetHTML();
        // The statement text is expected HTML-encoded, with quotes as &quot; and "<" as &lt;.
        foreach (string figure in new[] { "Total files searched: 10", "Total lines of code number: 67", "Total commented lines number: 1",
            "Referenced sources, but missed", "<p>gone</p>", "Referenced file list", "u_orphan.sru</li>", "<li>FullLoc: 18</li>",
            "commandbutton<br>", "Files with E-SQL: 3", "Statement: EXECUTE IMMEDIATE :ls_sql + &quot; WHERE id &lt; 5&quot;;", "<li>kernel32.dll</li>",
            "Statistics info for PBW, PBT, PBL and extracted files", "gone.pbl (missed)" })
            Assert.Contains(figure, html);
    }

    [Fact]
    public void ExcelReport_HasASheetPerExtension()
    {
        string report = Path.Combine(folder, "report.xlsx");
        using (var form = new PBForm())
        {
            Inputs.Drop(form, workspace, extra);
            form.btnCollectInfo_Click(form, null);
            // The form is never shown. The private writer is invoked by reflection with the target
            // path.
            Inputs.Call(form, "WriteExcelReport", report);
        }
        using (var book = new XLWorkbook(report))
        {
            // Expects the selected items, one sheet per extension found and a sheet for what was
            // not analyzed.
            Assert.Equal(new[] { "Selected items", ".PBW", ".SRA", ".SRD", ".SRU", ".SRW", "Not analyzed (missed)" }, book.Worksheets.Select(w => w.Name));
            // Skip(1) passes over the header row. The rest of column 1 holds the paths in the
            // order they were dropped.
            Assert.Equal(new[] { workspace, extra }, book.Worksheet("Selected items").Column(1).CellsUsed().Skip(1).Select(c => c.GetString()));
            // w_extra's 4 lines plus the trailing empty line give 5, while the library window
            // gives the 18 checked earlier.
            Assert.Equal(new[] { "w_extra.srw 5", "w_main.srw 18" }, book.Worksheet(".SRW").RowsUsed().Skip(1).Select(r => Path.GetFileName(r.Cell(1).GetString()) + " " + r.Cell(2).GetString()).OrderBy(t => t));
            // The container files themselves appear here, including the missing gone.pbl.
            Assert.Equal(new[] { "app.pbt", "gone.pbl", "main.pbl", "uni.pbl" }, book.Worksheet("Not analyzed (missed)").Column(1).CellsUsed().Skip(1).Select(c => Path.GetFileName(c.GetString())).OrderBy(t => t));
        }
    }

    [Fact]
    public void Extract_WritesEachLibrarysSourcesUnderItsWorkspaceTargetOrAlone()
    {
        string output = Inputs.NewFolder();
        using (var form = new PBForm())
        {
            // These settings are static and shared by every test. The finally block turns
            // extraction off again so later runs write nothing.
            CommonFileStruct.ExtractPath = output;
            CommonFileStruct.ExtractFiles = true;
            try
            {
                Inputs.Drop(form, workspace, extra);
                form.btnCollectInfo_Click(form, null);
                int fromWorkspace = CommonFileStruct.NumberOfExtractFiles;
                form.btnClearContent_Click(form, null);
                Inputs.Drop(form, Path.Combine(folder, "main.pbl"));
                form.btnCollectInfo_Click(form, null);
                // The workspace run extracts all 5 library objects, and the lone-library run 3.
                // The counter holds only the latest run's total.
                Assert.Equal((5, 3), (fromWorkspace, CommonFileStruct.NumberOfExtractFiles));
            }
            finally
            {
                CommonFileStruct.ExtractFiles = false;
            }
        }
        var written = Directory.GetFiles(output, "*.*", SearchOption.AllDirectories).Select(f => f.Substring(output.Length + 1).Replace('\\', '/')).OrderBy(f => f);
        // Workspace objects go under PBW/workspace/target/library, and a library given alone under
        // PBL/library. The separate export is not written.
        Assert.Equal(new[] { "PBL/main/app.sra", "PBL/main/u_orphan.sru", "PBL/main/w_main.srw", "PBW/ws/app/main/app.sra", "PBW/ws/app/main/u_orphan.sru",
            "PBW/ws/app/main/w_main.srw", "PBW/ws/app/uni/d_list.srd", "PBW/ws/app/uni/n_log.sru" }, written);
        // Each extracted source gets two header lines before the text stored in the library.
        Assert.Equal("$PBExportHeader$u_orphan.sru\r\n$PBExportComments$\r\n" + Orphan, System.IO.File.ReadAllText(Path.Combine(output, "PBL", "main", "u_orphan.sru")));
    }
}
