/*
 * Checks line counting and embedded-SQL detection on single sources written to their own folder.
 * Measured reads a PBFile from disk and runs LineCountInfo before any count is read.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using CommonFunctionality;
using PBExtrAndAssessment;
using Xunit;

/// <summary>
/// The PowerBuilder rules that the measures rest on, on exports read from disk.
/// </summary>
public class RulesTests
{
    static PBFile Measured(string name, params string[] lines)
    {
        // Created with a null file type and null content.
        var file = new PBFile(new FoundFile(Inputs.Write(Inputs.NewFolder(), name, lines)), null, null);
        file.LineCountInfo();
        return file;
    }

    [Fact]
    public void Comments_NestBlocksKeepSlashesInStringsAndJoinContinuedLines()
    {
        PBFile file = Measured("w_rules.srw",
            "// line comment",
            "/* outer /* nested */ still comment */",
            "ls_a = \"http://x\"",
            "ls_b = \"a\" + &",
            "       \"b\"",
            "ls_c = 1 // tail");

        // Six lines plus the empty line after the last CRLF give 7. The comment lines are the
        // first two. The code lines are ls_a, ls_b, its continuation and ls_c, which makes 4, but
        // the continuation is joined into ls_b in the clean content, leaving 3 entries.
        Assert.Equal((7, 1, 2, 4), (file.FullLoc, file.EmptyLinesLoc, file.CommentsLoc, file.CleanCodeLoc));
        Assert.Equal(new[] { "ls_a = \"http://x\"", "ls_b = \"a\" +         \"b\"", "ls_c = 1" }, file.CleanContentInLines);
    }

    [Fact]
    public void EmptyLines_CountABlankLineOfAnLfOnlyExport()
    {
        string path = Path.Combine(Inputs.NewFolder(), "w_lf.srw");
        // The lines are two code lines, the blank line and the empty line after the final LF, so 4
        // in all with 2 empty.
        File.WriteAllText(path, "ls_a = 1\n\nls_b = 2\n");
        var file = new PBFile(new FoundFile(path), null, null);
        file.LineCountInfo();

        Assert.Equal((4, 2, 0, 2), (file.FullLoc, file.EmptyLinesLoc, file.CommentsLoc, file.CleanCodeLoc));
    }

    [Fact]
    public void Comments_OfDelphiContentThatOpensWithAParenthesis_AreFound()
    {
        // The opening "(a" must not be taken as a comment, while "{ note }" is one. Three lines
        // plus the trailing empty line give 4.
        var file = new PBFile(new FoundFile(Inputs.Write(Inputs.NewFolder(), "unit1.pas", "(a + b) * c;", "{ note }", "x := 1;")), null, null) { Language = "Delphi" };
        file.LineCountInfo();

        Assert.Equal((4, 1, 1, 2), (file.FullLoc, file.EmptyLinesLoc, file.CommentsLoc, file.CleanCodeLoc));
    }

    [Fact]
    public void EmbeddedSql_FindsStaticDynamicAndDataWindowStatements()
    {
        // Built on an empty path list, because only CollectEmbeddedSQL is used.
        var info = new CollectingPBInfo(new List<string>());
        PBFile script = Measured("w_sql.srw",
            "$PBExportHeader$w_sql.srw",
            "event clicked;string ls_sql = \"DELETE FROM t; \"",
            "SELECT a.id INTO :ll_id FROM a join b on a.id = b.id;",
            "UPDATE orders SET qty = 1 WHERE id = :ll_id;",
            "EXECUTE IMMEDIATE :ls_sql;",
            "DECLARE c1 DYNAMIC CURSOR FOR SQLSA;",
            "end event");
        PBFile dataWindow = Measured("d_sql.srd",
            "table(column=(type=long name=id )",
            " retrieve=\"SELECT id FROM orders\" update=\"orders\")");

        // Static statements are flagged false and EXECUTE IMMEDIATE or a DYNAMIC CURSOR true. The
        // SQL text inside the string literal on the event line is not reported.
        Assert.Equal(new[] { ("SELECT a.id INTO :ll_id FROM a join b on a.id = b.id;", false), ("UPDATE orders SET qty = 1 WHERE id = :ll_id;", false), ("EXECUTE IMMEDIATE :ls_sql;", true), ("DECLARE c1 DYNAMIC CURSOR FOR SQLSA;", true) },
            info.CollectEmbeddedSQL(script).Select(s => (s.Item2, s.Item3)));
        // A DataWindow yields its retrieve attribute with the file name, the quoted text and its
        // trailing space.
        Assert.Equal(new[] { ("d_sql.srd", "\"SELECT id FROM orders\" ", false) }, info.CollectEmbeddedSQL(dataWindow));
    }
}
