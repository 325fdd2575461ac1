/*
 * Builds one HTML metrics report in a StringBuilder from the file lists held by a
 * CollectingBaseInfo<T>, adding fixed markup, CSS and per-file and per-extension line counts.
 * Callers start with StartHTML, which clears the buffer and writes the head, styles and title,
 * then call section methods in the order the sections should appear, and finish with EndHTML,
 * which adds the click script and closes the document. SaveAndShowHTML writes the file only after
 * that. Sections sit in collapsible blocks from SlideBlockStart and SlideBlockEnd, which must pair
 * up because each start opens two divs. Tree rows are built apart in HtmlInfo and copied in by
 * TreeStatistics.
 */
using static System.IO.File;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace CommonFunctionality
{
    /// <summary>
    /// T must derive from CommonFileStruct; getAllChildrens casts each child back to T, so every
    /// node in a Children tree must really be a T.
    /// </summary>
    public class BaseReporter<T> where T : CommonFileStruct
    {
        /// <summary>
        /// Only the constructor taking info sets this. With the parameterless constructor it stays
        /// null, and StartHTML, CollectingAdditionalInformation, AllFilesInfo and
        /// TimeAndWorkEfforts then throw NullReferenceException when they read it.
        /// </summary>
        private CollectingBaseInfo<T> sourceInfo { get; set; }
        /// <summary>
        /// Set by EndHTML and cleared by StartHTML; SaveAndShowHTML refuses to write while it is
        /// false.
        /// </summary>
        public bool IsDocEnded { get; set; }
        /// <summary>
        /// The report being built; AddLine and every section method append to it in call order, and
        /// GetHTML returns it.
        /// </summary>
        private System.Text.StringBuilder HTML = new System.Text.StringBuilder();
        /// <summary>
        /// A separate buffer for the tree fed by TreeNodeStart and TreeNodeEnd; its text reaches
        /// the report only when TreeStatistics copies it in.
        /// </summary>
        public System.Text.StringBuilder HtmlInfo = new System.Text.StringBuilder();

        public BaseReporter()
        {
            IsDocEnded = false;
        }

        /// <summary>
        /// Chains to the parameterless constructor so IsDocEnded starts false, then keeps the
        /// source whose lists feed every section.
        /// </summary>
        public BaseReporter(CollectingBaseInfo<T> info) : this()
        {
            sourceInfo = info;
        }

        public void AddLine(string text)
        {
            HTML.AppendLine(text);
        }

        /// <summary>
        /// Encodes markup characters so names and paths show as text, for example "a&lt;b&amp;c"
        /// becomes "a&amp;lt;b&amp;amp;c".
        /// </summary>
        protected static string HtmlText(string text)
        {
            return System.Net.WebUtility.HtmlEncode(text);
        }

        /// <summary>
        /// Must be the first call for a report, because it clears the buffer and resets IsDocEnded.
        /// Content appended before it is lost.
        /// </summary>
        public void StartHTML()
        {
            HTML.Clear();
            IsDocEnded = false;

            AddLine("<html>");
            AddLine(
                "<head>");
            AddLine(
                    "<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\"/>");
            // Loads jQuery, which the slide-click handler added by SlideScript needs for $ and
            // slideToggle.
            AddLine("<script src=\"https://code.jquery.com/jquery-1.7.2.js\"></script>");
            AddLine("</head>");

            AddLine("<style>");
            AddLine(".report_context {");
            AddLine("   box - sizing: border - box;");
            AddLine("   padding: 0 calc((100vw - 1200px) / 2);");
            AddLine("   width: 100 %;");
            AddLine("}");
            AddLine("body h2{");
            AddLine("	font-weight: normal;");
            AddLine("	font-style: normal;");
            AddLine("	font-stretch: normal;");
            AddLine("	letter-spacing: normal;");
            AddLine("	text-align: center;");
            AddLine("	margin: 46 auto 28px;");
            AddLine("	font-size: 42px;");
            AddLine("	line-height: 1.33;");
            AddLine("	color: #434c59;");
            AddLine("}");
            AddLine("body h3{");
            AddLine("	font-weight: normal;");
            AddLine("	font-style: normal;");
            AddLine("	font-stretch: normal;");
            AddLine("	letter-spacing: normal;");
            AddLine("	font-size: 20px;");
            AddLine("	line-height: 1.33;");
            AddLine("	color: #434c59;");
            AddLine("	cursor: pointer;");
            AddLine("}");
            AddLine("body h5{");
            AddLine("	text-align: center;");
            AddLine("}");
            AddLine(".paddingleft {");
            AddLine("   padding-left: 40px;");
            AddLine("}");
            AddLine("th {");
            AddLine("   width: 120px;");
            AddLine("   text-align: center;");
            AddLine("}");
            AddLine("tr {");
            AddLine("   text-align: end;");
            AddLine("}");
            AddLine("ul {");
            AddLine("    list-style-type: none;");
            AddLine("}");
            AddLine(".caret {");
            AddLine("  font-weight: bold;");
            AddLine("  cursor: pointer;");
            AddLine("}");
            // The marker drawn before each caret span, which .caret-down below turns by 90 degrees
            // when SlideScript toggles that class.
            AddLine(".caret::before {");
            AddLine("  content: \"\\25B6\";");
            AddLine("  color: black;");
            AddLine("  display: inline-block;");
            AddLine("  margin-right: 6px;");
            AddLine("}");
            AddLine(".caret-down::before {");
            AddLine("  -ms-transform: rotate(90deg);");
            AddLine("  -webkit-transform: rotate(90deg);");
            AddLine("  transform: rotate(90deg);");
            AddLine("}");
            // Nested lists stay hidden until SlideScript adds .active, which switches them to
            // display: block.
            AddLine(".nested {");
            AddLine("  display: none;");
            AddLine("}");
            AddLine(".listNumb {");
            AddLine("  list-style-type: decimal-leading-zero;");
            AddLine("}");
            AddLine(".active {");
            AddLine("  display: block;");
            AddLine("}");
            AddLine(".NewTableR {");
            AddLine("   border: 1px solid #ccc;");
            AddLine("}");
            AddLine(".pColor {");
            AddLine("   color: #1F4E79;");
            AddLine("}");
            AddLine(".wd {");
            AddLine("  width: 80%;");
            AddLine("  margin-left: 10%;");
            AddLine("}");
            AddLine(".wd40 {");
            AddLine("  width: 40%;");
            AddLine("}");
            AddLine(".NewH {");
            AddLine("  color: #1F4E79;");
            AddLine("  font-weight: bold;");
            AddLine("	cursor: text;");
            AddLine("}");
            AddLine(".txtC {");
            AddLine("   text-align: center;");
            AddLine("}");
            AddLine(".txtL {");
            AddLine("   text-align: left;");
            AddLine("}");
            AddLine("</style>");
            AddLine("<body>");
            AddLine("<div class=\"report_context\">");

            AddLine("<h2>Metrics Report</h2>");
            // sourceInfo.Title is inserted without HtmlText, and DateTime.Now is formatted in the
            // current culture, so the subtitle differs between machines.
            AddLine("<h5>Generated by Brivotra " + sourceInfo.Title + " Metrics " + DateTime.Now.ToString() + "</h5>");
        }

        /// <summary>
        /// Must come after every section call. Content added later falls outside &lt;/html&gt;, and
        /// SaveAndShowHTML only writes once this has set IsDocEnded.
        /// </summary>
        public void EndHTML()
        {
            // The script is written after all content, so when it runs, getElementsByClassName
            // already finds every caret span in the page.
            SlideScript();
            AddLine("</div>");
            AddLine("</body>");
            AddLine("</html>");
            IsDocEnded = true;
        }

        /// <summary>
        /// Adds two click behaviours: headings with class slide-click show or hide their sibling
        /// .slide div, and caret spans show or hide their .nested list and turn their marker.
        /// </summary>
        private void SlideScript()
        {
            AddLine("<script>");
            // slideToggle(0) switches visibility with no animation; it acts on siblings of the
            // clicked heading, which is the structure SlideBlockStart writes.
            AddLine("    $(\".slide-click\").click(function () {");
            AddLine("      $(this).siblings(\".slide\").slideToggle(0);");
            AddLine("    });");
            // Binds one listener per caret present when the script runs; carets added to the page
            // later get no handler.
            AddLine("   var toggler = document.getElementsByClassName(\"caret\");");
            AddLine("   var i;");
            AddLine("   for (i = 0; i < toggler.length; i++)");
            AddLine("   {");
            AddLine("       toggler[i].addEventListener(\"click\", function() {");
            AddLine("           this.parentElement.querySelector(\".nested\").classList.toggle(\"active\");");
            AddLine("           this.classList.toggle(\"caret-down\");");
            AddLine("       });");
            AddLine("   }");
            AddLine("</script>");
        }

        /// <summary>
        /// Opens a collapsible block of three parts: a wrapper div, a clickable heading, and a
        /// content div that starts with the given display value, "none" meaning collapsed. Each
        /// call needs one SlideBlockEnd to close both divs.
        /// </summary>
        public void SlideBlockStart(string blockName, int headNumber = 3, string color = "#0000ff", string styleDisplay = "none", string styleAlign = "")
        {
            AddLine("<div class=\"block\">");
            // blockName, color and styleAlign go in unencoded. With the defaults and "Projects"
            // this writes <h3 class="slide-click" style="color:#0000ff;">Projects</h3>. Callers
            // pass names already run through HtmlText, plus an entity suffix.
            AddLine("<h" + headNumber.ToString() + " class=\"slide-click\" style=\"color:" + color + ";" + styleAlign + "\">" + blockName + "</h" + headNumber.ToString() + ">");
            AddLine("<div class=\"slide paddingleft\" style=\"display:" + styleDisplay + ";\">");
        }

        /// <summary>
        /// Closes the content div and then the wrapper div opened by the matching SlideBlockStart.
        /// Any mismatch shifts every later section into the wrong block.
        /// </summary>
        public void SlideBlockEnd()
        {
            AddLine("</div>");
            AddLine("</div>");
        }

        public string GetHTML()
        {
            return HTML.ToString();
        }

        /// <summary>
        /// Returns false and writes nothing when EndHTML has not run since the last StartHTML.
        /// Otherwise it saves the report and starts a process on the saved path.
        /// </summary>
        public bool SaveAndShowHTML(string savePath)
        {
            if (IsDocEnded)
            {
                // WriteAllText replaces any existing file at savePath.
                WriteAllText(savePath, GetHTML());
                Process.Start(savePath);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Opens the block that CollectingAdditionalInformation fills and
        /// EndCollectingAdditionalInformation closes; the three calls are meant to run in that
        /// order.
        /// </summary>
        public void StartCollectingAdditionalInformation()
        {
            SlideBlockStart("Additional information&#11022;");
        }

        /// <summary>
        /// Emits the groups, projects, separate files and embedded SQL sections, in that order.
        /// Empty group, project and file lists emit nothing, but the SQL section always appears.
        /// </summary>
        public void CollectingAdditionalInformation()
        {
            GroupsInfo(sourceInfo.ProjectGroups);
            ProjectsInfo(sourceInfo.Projects);
            FilesInfo(sourceInfo.SeparateFiles);
            EmbeddedSQLInfo(sourceInfo.embeddedSQL);
        }

        public void EndCollectingAdditionalInformation()
        {
            SlideBlockEnd();
        }
        /// <summary>
        /// Lists every collected file with its status, then writes the per-extension table for all
        /// existing files in bold.
        /// </summary>
        public virtual void AllFilesInfo()
        {
            FilesUsedInfo(sourceInfo.AllFiles);
            SelSourceFilesInfo(sourceInfo.AllFiles, null, null, "font-weight: bold");
        }

        /// <summary>
        /// Writes one collapsible block per group, each holding its file list and statistics. The
        /// statistics cover the group entry itself plus every descendant.
        /// </summary>
        public virtual void GroupsInfo(List<T> groups)
        {
            List<T> filesForStat = new List<T>();

            // An empty list adds no heading at all, so no empty Groups block appears.
            if (groups.Count == 0) { return; }
            SlideBlockStart("Groups&#11022;");
            // false sorts before true, so existing files come first, then lower-cased extension
            // name, then Name. For example, a missing a.bpg sorts after an existing z.bpg.
            foreach (T group in groups.OrderBy(f => !f.FileExist).ThenBy(f => f.FileExtension.Name.ToLower()).ThenBy(f => f.Name))
            {
                SlideBlockStart(HtmlText(group.Name) + "&#11022;");
                // The same list is reused for each group, and the group itself is always its first
                // entry before descendants are added.
                filesForStat.Clear();
                filesForStat.Add(group);

                // The sorted list is assigned back to the group, so later readers of these objects
                // see the children in this order too.
                group.Children = group.Children.OrderBy(f => !f.FileExist).ThenBy(f => f.FileExtension.Name.ToLower()).ThenBy(f => f.Name).ToList();

                if (group.Children.Count > 0)
                {
                    // Appends all descendants depth first, then re-sorts the whole set, group
                    // entry included, into the same existing-first order.
                    getAllChildrens(group.Children, ref filesForStat);
                    filesForStat = filesForStat.OrderBy(f => !f.FileExist).ThenBy(f => f.FileExtension.Name.ToLower()).ThenBy(f => f.Name).ToList();
                    if (filesForStat.Count > 0)
                    {
                        SlideBlockStart("Selected sources for analysis&#11022;");
                        AddLine("<ol>");
                        foreach (var item in filesForStat)
                        {
                            // Each entry shows one of three states: missing (red, "missed"),
                            // existing but failed (red, "failed to analyze"), or plain.
                            if (item.FileExist)
                                if (item.FailedToAnalyze)
                                    AddLine($"<li style=\"color: red\">{HtmlText(item.Path)} (failed to analyze)</li>");
                                else
                                    AddLine($"<li>{HtmlText(item.Path)}</li>");
                            else
                                AddLine($"<li style=\"color: red\">{HtmlText(item.Path)} (missed)</li>");
                        }
                        AddLine("</ol>");
                        SlideBlockEnd();
                    }
                }
                // Runs even when the group has no children, so a lone group still gets a
                // statistics table built from its own entry.
                InfoBlockForGroup(filesForStat, "font-weight: bold");
                SlideBlockEnd();
            }
            // Closes the outer Groups block opened before the loop.
            SlideBlockEnd();
        }

        /// <summary>
        /// Follows the same steps as GroupsInfo under a Projects heading. Each project and its
        /// descendants form one statistics set, with the project entry counted too.
        /// </summary>
        public virtual void ProjectsInfo(List<T> projects)
        {
            List<T> filesForStat = new List<T>();
            if (projects.Count == 0) return;
            else
            {
                SlideBlockStart("Projects&#11022;");
                foreach (T parent in projects.OrderBy(f => !f.FileExist).ThenBy(f => f.FileExtension.Name.ToLower()).ThenBy(f => f.Name))
                {
                    filesForStat.Clear();
                    filesForStat.Add(parent);
                    SlideBlockStart(HtmlText(parent.Name) + "&#11022;");
                    // As in GroupsInfo, the sorted children replace the project's own Children
                    // list.
                    parent.Children = parent.Children.OrderBy(f => !f.FileExist).ThenBy(f => f.FileExtension.Name.ToLower()).ThenBy(f => f.Name).ToList();
                    if (parent.Children.Count > 0)
                    {
                        getAllChildrens(parent.Children, ref filesForStat);
                        filesForStat = filesForStat.OrderBy(f => !f.FileExist).ThenBy(f => f.FileExtension.Name.ToLower()).ThenBy(f => f.Name).ToList();
                        if (filesForStat.Count > 0)
                        {
                            SlideBlockStart("Selected sources for analysis&#11022;");
                            AddLine("<ol>");
                            foreach (var item in filesForStat)
                            {
                                if (item.FileExist)
                                    if (item.FailedToAnalyze)
                                        AddLine($"<li style=\"color: red\">{HtmlText(item.Path)} (failed to analyze) </li>");
                                    else
                                        AddLine($"<li>{HtmlText(item.Path)}</li>");
                                else
                                    AddLine($"<li style=\"color: red\">{HtmlText(item.Path)} (missed) </li>");
                            }
                            AddLine("</ol>");
                            SlideBlockEnd();
                        }
                    }
                    InfoBlockForGroup(filesForStat, "font-weight: bold");
                    SlideBlockEnd();
                }
                SlideBlockEnd();
            }
        }

        /// <summary>
        /// Appends a fixed table where only the days column is computed. The percentages are
        /// constant text, and the section does not depend on earlier blocks.
        /// </summary>
        public void TimeAndWorkEfforts()
        {
            // Sums FullLoc over existing, non-encoded files, divides by 250 and rounds up. For
            // example, 1,200 lines gives 4.8, shown as 5, and 1,000 lines gives exactly 4. No
            // files gives 0.
            string estimatedEffortDays = Math.Ceiling(Convert.ToDouble(sourceInfo.AllFiles.Where(f => f.FileExist).Where(el => !el.IsEncoded).Sum(el => el.FullLoc)) / 250.0).ToString();

            this.AddLine("<hr/>");
            this.AddLine("<h3 class='NewH'>Reduce time and work efforts on your migration project using Brivotra Toolkit 10.</h3>");
            this.AddLine("<p class='pColor'>" +
                "Please note that the table below contains approximate values that are not intended as a substitute for the results of the manual analysisof the source code complexity considering the level of developers proficiency. " +
                "Such parameter as time spent on statement of work preparation, on testing and deployment is not taken into account herein." +
                "</p>");
            this.AddLine("<p class='pColor'>Percentage of time saved using Brivotra Toolkit 10 in comparison with time usually spent on manual rewriting and software development from scratch.</p>");
            this.AddLine("<table class='NewTableR pColor wd'>");
            this.AddLine("   <tr>");
            this.AddLine("       <th class='NewTableR wd40'>Target technology</th>");
            this.AddLine("       <th class='NewTableR'>Days required for manual rewriting or software development from scratch per 1 developer</th>");
            this.AddLine("       <th class='NewTableR'>Work effort savings in case Brivotra Toolkit 10 is used, up to</th>");
            this.AddLine("       <th class='NewTableR'>Work effort savings in case Brivotra Toolkit 10 along with the customization stage* is used, up to</th>");
            this.AddLine("   </tr>");
            this.AddLine("   <tr>");
            this.AddLine("       <td class='NewTableR txtL'>C# Desktop (WinForms, WPF)</td>");
            // The same day estimate fills this cell in every row of the table.
            this.AddLine("       <td class='NewTableR txtC'>" + estimatedEffortDays + "</td>");
            this.AddLine("       <td class='NewTableR txtC'>75%</td>");
            this.AddLine("       <td class='NewTableR txtC'>85%</td>");
            this.AddLine("   </tr>");
            this.AddLine("   <tr>");
            this.AddLine("       <td class='NewTableR txtL'>C# Web (ReactJS, AngularJS)</td>");
            this.AddLine("       <td class='NewTableR txtC'>" + estimatedEffortDays + "</td>");
            this.AddLine("       <td class='NewTableR txtC'>55%</td>");
            this.AddLine("       <td class='NewTableR txtC'>70%</td>");
            this.AddLine("   </tr>");
            this.AddLine("   <tr>");
            this.AddLine("       <td class='NewTableR txtL'>Java Desktop (Swing)</ td>");
            this.AddLine("       <td class='NewTableR txtC'>" + estimatedEffortDays + "</td>");
            this.AddLine("       <td class='NewTableR txtC'>65%</td>");
            this.AddLine("       <td class='NewTableR txtC'>80%</td>");
            this.AddLine("   </tr>");
            this.AddLine("   <tr>");
            this.AddLine("       <td class='NewTableR txtL'>Java Web (Spring, JSF, GWT, HTML5+AngularJS)</ td>");
            this.AddLine("       <td class='NewTableR txtC'>" + estimatedEffortDays + "</td>");
            this.AddLine("       <td class='NewTableR txtC'>35%</td>");
            this.AddLine("       <td class='NewTableR txtC'>60%</td>");
            this.AddLine("   </tr>");
            this.AddLine("</table>");
            this.AddLine(
                "<p class='pColor'>*Customization stage is an optional stage carried out before Brivotra Toolkit 10 licensing with the goal to customize the tool in accordance with the project peculiarities and to increase the automation level.</p>");
            this.AddLine(
                "<p class='pColor'>If you have specific requirements to the target technology, we may discuss it individually.</ p>");
            this.AddLine("<br>");
            this.AddLine("<br>");
            this.AddLine("<br>");
            this.AddLine("<br>");
            this.AddLine("<br>");
        }

        /// <summary>
        /// Writes the separate-files block only for a non-empty list: a sorted status list, then
        /// statistics via InfoBlockForGroup.
        /// </summary>
        public virtual void FilesInfo(List<T> files)
        {
            if (files.Count > 0)
            {
                SlideBlockStart("SEPARATED FILES&#11022;");
                SlideBlockStart("Selected sources for analysis&#11022;");
                // Distinct uses T's default equality, so entries count as duplicates only when
                // that equality matches them.
                List<T> separatedFiles = files.Distinct().ToList();
                AddLine("<ol>");
                foreach (var item in separatedFiles.OrderBy(f => !f.FileExist).ThenBy(f => f.FileExtension.Name.ToLower()).ThenBy(f => f.Name))
                {
                    if (item.FileExist)
                        if (item.FailedToAnalyze)
                            AddLine($"<li  style=\"color: red\">{HtmlText(item.Path)}(failed to analyze)</li>");
                        else
                            AddLine($"<li>{HtmlText(item.Path)}</li>");
                    else
                        AddLine($"<li  style=\"color: red\">{HtmlText(item.Path)} (missed)</li>");
                }
                AddLine("</ol>");
                SlideBlockEnd();
                InfoBlockForGroup(files, "font-weight: bold");
                SlideBlockEnd();
            }
        }

        /// <summary>
        /// Walks a Children tree depth first, adding each node and then its subtree before the next
        /// sibling. Children [B with child C, D] append B, C, D after whatever the list already
        /// holds. Duplicates are not removed.
        /// </summary>
        private void getAllChildrens(List<CommonFileStruct> parentList, ref List<T> filesForStat)
        {
            if (parentList.Count > 0)
                foreach (var child in parentList)
                {
                    // The cast throws InvalidCastException if a child is a CommonFileStruct that
                    // is not a T.
                    T item = (T)child;
                    filesForStat.Add(item);
                    if (item.Children.Count > 0)
                    {
                        getAllChildrens(item.Children, ref filesForStat);
                    }
                }
        }

        /// <summary>
        /// Lists all files inside a "Selected sources" block, adds the existing-file count, and may
        /// nest a block with the log text before closing the outer block.
        /// </summary>
        public virtual void FilesUsedInfo(List<T> allFiles)
        {
            SlideBlockStart("Selected sources for analysis&#11022;");
            AddLine("<ol>");
            // The first key is true only for files that are referenced but missing, so those sort
            // last; everything else is ordered by Name.
            foreach (var item in allFiles.OrderBy(f => !f.IsNotReferenced && !f.FileExist).ThenBy(f => f.Name))
            {
                // Files with an empty extension name are skipped unless their Language is "Cobol".
                if (!string.IsNullOrEmpty(item.FileExtension.Name) || item.Language == "Cobol")
                {
                    // A missing file always shows "missed". For existing files the checks run in
                    // order: encoded, then failed, then not referenced, so an encoded file that
                    // also failed shows only the encoded note.
                    if (item.FileExist)
                        if (item.IsEncoded)
                            AddLine($"<li style=\"color: red\">{HtmlText(item.Path)} (cannot be counted as it encoded)</li>");
                        else if (item.FailedToAnalyze)
                            AddLine($"<li style=\"color: red\">{HtmlText(item.Path)} (failed to analyze)</li>");
                        else if (item.IsNotReferenced)
                            AddLine($"<li style=\"color: red\">{HtmlText(item.Path)} (not referenced)</li>");
                        else
                            AddLine($"<li>{HtmlText(item.Path)}</li>");
                    else
                        AddLine($"<li style=\"color: red\">{HtmlText(item.Path)} (missed)</li>");
                }
            }
            AddLine("</ol>");
            // Counts existing files only, after Distinct by T's default equality, so it can differ
            // from the number of list items above, which includes missing and not-referenced
            // files.
            AddLine("<h4>Total Files: " + allFiles.Where(el => el.FileExist).Distinct().Count().ToString() + "</h4>");

            // A non-empty log under the temp folder's BrivotraMetrics directory is embedded
            // HTML-encoded in a collapsed block. Its absence is silently skipped.
            string logFilePath = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BrivotraMetrics"), "Metrics_log.txt");
            if (System.IO.File.Exists(logFilePath))
            {
                // Reads the whole log into memory; the stream is closed before the text is used.
                StreamReader sr = new StreamReader(logFilePath);
                string logText = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
                if (!String.IsNullOrEmpty(logText))
                {
                    // The color argument is spliced into the heading's style, which gives
                    // style="color:blue;font-size:1px;", so this heading is drawn 1px high.
                    SlideBlockStart("metrics log info&#11022;", 3, "blue;font-size:1px");
                    AddLine($"<p>" + HtmlText(logText) + "</p>");
                    SlideBlockEnd();
                }
            }
            // Closes the "Selected sources" block opened at the start, so the log block sits
            // inside it.
            SlideBlockEnd();
        }

        /// <summary>
        /// Lists referenced paths that were not found, in red, one per line, or writes nothing for
        /// an empty list.
        /// </summary>
        public virtual void NotRefFiles(List<string> files)
        {
            if (files.Count == 0) return;
            else
            {
                SlideBlockStart("Referenced sources, but missed&#11022;", 3, "red");
                // Sorts first, then groups without regard to case, keeping the first spelling in
                // sorted order. "Unit1.pas" and "UNIT1.PAS" produce one line, and each path is
                // HTML-encoded before the <br> join.
                AddLine("<p>" +
                    string.Join("<br>" + Environment.NewLine,
                    files.OrderBy(s => s).GroupBy(item => item, StringComparer.OrdinalIgnoreCase).Select(g => HtmlText(g.Key)).ToArray()) + "</p>");
                SlideBlockEnd();
            }
        }

        /// <summary>
        /// Writes one row per extension and then overall totals. Only files whose FileExist is true
        /// are considered, and encoded files are left out of every sum.
        /// </summary>
        public virtual void SelSourceFilesInfo(List<T> files, List<ExtensionsCount> extensionsCounts, List<(string fileName, string esql, bool isDyn)> embeddedSql, string style = "")
        {
            files = files.Where(el => el.FileExist).ToList();
            // The extension rows come from CollectExtensionsInfo over the existing files computed
            // just above.
            extensionsCounts = CollectingBaseInfo<T>.CollectExtensionsInfo(files);

            AddLine("<table style='border: 1px solid #ccc;" + style + "'>");
            AddLine("<tr>");
            AddLine("<th style='border: 1px solid #ccc'>File extension</th>");
            AddLine("<th style='border: 1px solid #ccc'>Total Files</th>");
            AddLine("<th style='border: 1px solid #ccc'>Total LOC</th>");
            AddLine("<th style='border: 1px solid #ccc'>Total empty LOC</th>");
            AddLine("<th style='border: 1px solid #ccc'>Total commented LOC</th>");
            AddLine("<th style='border: 1px solid #ccc'>Total clean LOC</th>");
            AddLine("<th style='border: 1px solid #ccc'>Total Size (bytes)</th>");
            AddLine("<th style='border: 1px solid #ccc'>Total measured LOC</th>");
            AddLine("</tr>");
            // The Total Files cell shows ext.count as CollectExtensionsInfo returned it, while
            // every other cell sums only the non-encoded files.
            foreach (var ext in extensionsCounts)
            {
                AddLine("<tr>");
                AddLine($"<td style='border: 1px solid #ccc;text-align: center;font-weight: bold;'>" + HtmlText(ext.name.ToUpper()) + "</td>");
                AddLine("<td style='border: 1px solid #ccc'>" + ext.count + "</td>");
                // A file matches a row when its lower-cased extension equals ext.name exactly, so
                // rows only gather files if ext.name is lower case. For example, a.PAS with 100
                // lines and an encoded b.pas with 50 give a PAS row of 100 LOC.
                AddLine("<td style='border: 1px solid #ccc'>" + files.Where(el => el.FileExtension.Name.ToLower() == ext.name && !el.IsEncoded).Sum(el => el.FullLoc).ToString() + "</td>");
                AddLine("<td style='border: 1px solid #ccc'>" + files.Where(el => el.FileExtension.Name.ToLower() == ext.name && !el.IsEncoded).Sum(el => el.EmptyLinesLoc).ToString() + "</td>");
                AddLine("<td style='border: 1px solid #ccc'>" + files.Where(el => el.FileExtension.Name.ToLower() == ext.name && !el.IsEncoded).Sum(el => el.CommentsLoc).ToString() + "</td>");
                AddLine("<td style='border: 1px solid #ccc'>" + files.Where(el => el.FileExtension.Name.ToLower() == ext.name && !el.IsEncoded).Sum(el => el.CleanCodeLoc).ToString() + "</td>");
                AddLine("<td style='border: 1px solid #ccc'>" + files.Where(el => el.FileExtension.Name.ToLower() == ext.name && !el.IsEncoded).Sum(el => el.BytesSize).ToString() + "</td>");
                AddLine("<td style='border: 1px solid #ccc'>" + files.Where(el => el.FileExtension.Name.ToLower() == ext.name && !el.IsEncoded).Sum(el => el.MeasuredCodeLoc).ToString() + "</td>");
                AddLine("</tr>");
            }
            AddLine("</table>");
            // These totals cover all existing non-encoded files together; with a.pas at 100 lines
            // and an encoded b.pas, the file count is 1 and the lines total 100.
            AddLine("<p style='" + style + "'>Total files searched: " + files.Where(el => !el.IsEncoded).ToList().Count.ToString() + "</p>");
            AddLine("<p style='" + style + "'>Total size (bytes): " + files.Where(el => !el.IsEncoded).ToList().Sum(el => el.BytesSize).ToString() + "</p>");
            AddLine("<p style='" + style + "'>Total lines of code number: " + files.Where(el => !el.IsEncoded).ToList().Sum(el => el.FullLoc).ToString() + "</p>");
            AddLine("<p style='" + style + "'>Total empty lines number: " + files.Where(el => !el.IsEncoded).ToList().Sum(el => el.EmptyLinesLoc).ToString() + "</p>");
            AddLine("<p style='" + style + "'>Total commented lines number: " + files.Where(el => !el.IsEncoded).ToList().Sum(el => el.CommentsLoc).ToString() + "</p>");
            AddLine("<p style='" + style + "'>Total clean lines of code: " + files.Where(el => !el.IsEncoded).ToList().Sum(el => el.CleanCodeLoc).ToString() + "</p>");
            AddLine("<p style='" + style + "'>Total measured lines of code: " + files.Where(el => !el.IsEncoded).ToList().Sum(el => el.MeasuredCodeLoc).ToString() + "</p>");
        }

        /// <summary>
        /// Writes a caret tree of extensions, each opening to a numbered list of files with their
        /// five line counts. A null list writes nothing.
        /// </summary>
        public virtual void ExpandedStatistics(List<T> files, List<ExtensionsCount> extensionsCounts = null, string style = "")
        {
            if (files != null)
            {
                // Any extensionsCounts passed in is replaced by one computed from files.
                extensionsCounts = CollectingBaseInfo<T>.CollectExtensionsInfo(files);
                SlideBlockStart("Expanded files statistics by extensions&#11022;");
                AddLine("<ul>");

                foreach (var item in extensionsCounts)
                {
                    AddLine($"<li><span class=\"caret\">" + HtmlText(item.name.ToUpper()) + "</span>");
                    AddLine("   <ul class=\"nested listNumb\">");
                    {
                        // Encoded files are left out here but missing files are not filtered, and
                        // matching uses the same lower-case extension rule as SelSourceFilesInfo.
                        foreach (var fileItem in files.Where(w => w.FileExtension.Name.ToLower() == item.name && !w.IsEncoded))
                        {
                            AddLine("       <li><span class=\"caret\">" + HtmlText(fileItem.FullName) + "</span>");
                            AddLine("           <ul class=\"nested\">");
                            AddLine("               <li>FullLoc: " + fileItem.FullLoc.ToString() + "</li>");
                            AddLine("               <li>EmptyLinesLoc : " + fileItem.EmptyLinesLoc.ToString() + "</li>");
                            AddLine("               <li>CommentsLoc: " + fileItem.CommentsLoc.ToString() + "</li>");
                            AddLine("               <li>CleanCodeLoc: " + fileItem.CleanCodeLoc.ToString() + "</li>");
                            AddLine("               <li>MeasuredCodeLoc: " + fileItem.MeasuredCodeLoc.ToString() + "</li>");
                            AddLine("           </ul>");
                            AddLine("       </li>");
                        }
                    }
                    AddLine("   </ul>");
                    AddLine("</li>");
                }
                AddLine("</ul>");
                SlideBlockEnd();
            }
        }

        /// <summary>
        /// Wraps the accumulated HtmlInfo text in a list inside a collapsible block. title is
        /// inserted unencoded.
        /// </summary>
        public void TreeStatistics(string title)
        {
            SlideBlockStart(title + "&#11022;");
            AddLine("<ul>");
            AddLine(HtmlInfo.ToString());
            AddLine("</ul>");
            SlideBlockEnd();
        }

        /// <summary>
        /// Opens a tree item in HtmlInfo and, unless the node is missing, leaves its nested list
        /// open, so nodes added before the matching TreeNodeEnd become its children.
        /// </summary>
        public void TreeNodeStart(string nodeName, List<CommonFileStruct> childList, bool isMissed = false)
        {
            string styleMissed = "";
            string nameMissed = "";
            if (isMissed)
            {
                styleMissed = "style=\"color: red\"";
                nameMissed = " (missed)";
            }
            // A missing node is shown in red with " (missed)" appended and gets no totals.
            HtmlInfo.AppendLine("<li><span class=\"caret\"" + styleMissed + ">" + HtmlText(nodeName) + nameMissed + "</span>");
            if (!isMissed)
            {
                HtmlInfo.AppendLine("   <ul class=\"nested\">");
                HtmlInfo.AppendLine("       <li>Total files: " + childList.Count.ToString() + "</li>");
                // An empty child list shows only "Total files: 0"; the size and line sums appear
                // only when there is at least one child.
                if (childList.Count > 0)
                {
                    HtmlInfo.AppendLine("       <li>Total size (bytes): " + childList.Sum(el => el.BytesSize).ToString() + "</li>");
                    HtmlInfo.AppendLine("       <li>Total lines of code: " + childList.Sum(el => el.FullLoc).ToString() + "</li>");
                    HtmlInfo.AppendLine("       <li>Total empty lines: " + childList.Sum(el => el.EmptyLinesLoc).ToString() + "</li>");
                    HtmlInfo.AppendLine("       <li>Total commented lines: " + childList.Sum(el => el.CommentsLoc).ToString() + "</li>");
                    HtmlInfo.AppendLine("       <li>Total clean lines of code: " + childList.Sum(el => el.CleanCodeLoc).ToString() + "</li>");
                    HtmlInfo.AppendLine("       <li>Total measured lines of code: " + childList.Sum(el => el.MeasuredCodeLoc).ToString() + "</li>");
                }
            }
        }

        /// <summary>
        /// Must get the same isMissed value as its TreeNodeStart, since only non-missing nodes
        /// opened the nested list that this closes.
        /// </summary>
        public void TreeNodeEnd(bool isMissed = false)
        {
            if (!isMissed)
            {
                HtmlInfo.AppendLine("   </ul>");
            }
            HtmlInfo.AppendLine("</li>");
        }

        /// <summary>
        /// Lists distinct control type names, one per line, or writes nothing for an empty list.
        /// Distinct is case-sensitive, so "Button" and "button" both appear.
        /// </summary>
        public virtual void UIControlsInfo(List<string> controlsTypes, string style = "")
        {
            if (controlsTypes.Count == 0) return;
            else
            {
                SlideBlockStart("Used UI-controls&#11022;", 3, "#0000ff", "none", style);
                // style goes both into the heading's style attribute, through styleAlign, and onto
                // the paragraph.
                AddLine("<p style='" + style + "'>" + String.Join("<br>" + Environment.NewLine, controlsTypes.Distinct().Select(HtmlText).ToArray()) + "</p>");
                SlideBlockEnd();
            }
        }

        /// <summary>
        /// Writes one line per entry as name --- version. Entries are neither sorted nor
        /// deduplicated.
        /// </summary>
        public virtual void SourceVersionsInfo(List<SourceVersion> sourceVersions, string style = "")
        {
            if (sourceVersions.Count == 0) return;
            else
            {
                SlideBlockStart("Delphi versions&#11022;", 3, "#0000ff", "none", style);
                foreach (var item in sourceVersions)
                {
                    AddLine($"<p>{HtmlText(item.projectName)} --- {HtmlText(item.version)}</p>");
                }
                SlideBlockEnd();
            }
        }

        /// <summary>
        /// Writes the extension statistics table and the control list for a set of files; an empty
        /// set writes neither.
        /// </summary>
        public virtual void InfoBlockForGroup(List<T> filesForStat, string style = "")
        {
            if (filesForStat.Count == 0) return;
            // The list is copied as List<CommonFileStruct> so it can be passed to the non-generic
            // CollectingBaseInfo helpers.
            SelSourceFilesInfo(filesForStat, CollectingBaseInfo<CommonFileStruct>.CollectExtensionsInfo(filesForStat.ToList<CommonFileStruct>()), null, style);
            UIControlsInfo(CollectingBaseInfo<CommonFileStruct>.CollectControlsTypesInfo(filesForStat.ToList<CommonFileStruct>()));
        }

        /// <summary>
        /// Always writes the block, even for an empty list, in which case every count is 0. A
        /// nested block lists dynamic fragments only when there are any.
        /// </summary>
        public virtual void EmbeddedSQLInfo(List<(string fileName, string esql, bool isDyn)> embeddedSqlList, string style = "")
        {
            // A file name is counted once, so several fragments from the same file add one to
            // the "Files with E-SQL" count.
            int countOfSqlWithTables = embeddedSqlList.Select(el => el.fileName).ToList().Distinct().ToList().Count;
            // Counts fragments flagged dynamic, with no deduplication.
            int countOfDynamicEmbeddedSql = embeddedSqlList.Select(el => el.isDyn).Count(b => b);
            // Each fragment counts as its number of Environment.NewLine separators plus one. On
            // Windows, "SELECT a\r\nFROM t" counts 2, but a text with only "\n" breaks counts 1.
            // Empty text also counts 1.
            int countOfLines = embeddedSqlList.Select(el => el.esql).ToList().Sum(elem => elem.Split(new string[] { Environment.NewLine }, StringSplitOptions.None).Length);
            SlideBlockStart("Embedded SQL Info&#11022;", 3, "#0000ff");
            AddLine("<p style='font-weight: bold;" + style + "'>Files with E-SQL: " + countOfSqlWithTables.ToString() + "</p>");
            AddLine("<p style='font-weight: bold;" + style + "'>Minimum lines of E-SQL code: " + countOfLines.ToString() + "</p>");
            // Divides total UTF-8 bytes of all fragments by 33 with integer division; 100 bytes
            // gives 3, and 20 bytes gives 0.
            int measured = embeddedSqlList.Sum(elem => System.Text.Encoding.UTF8.GetByteCount(elem.esql)) / 33;
            // A nonzero quotient is raised by one, so 100 bytes shows 4, while anything under 33
            // bytes shows 0.
            AddLine("<p style='font-weight: bold;" + style + "'>Minimum measured lines of E-SQL code: " + (measured == 0 ? 0 : measured + 1).ToString() + "</p>");
            if (countOfDynamicEmbeddedSql > 0)
            {
                SlideBlockStart("Dynamic Embedded SQL Info&#11022;", 4, "#0000ff");
                // Dynamic fragments (isDyn true) are grouped on the name and code pair, so
                // identical pairs are listed once. Two fragments under one name with different
                // code each get their own line.
                foreach (var el in embeddedSqlList.Where(elem => elem.isDyn).Select(el => new { name = el.fileName, code = el.esql }).GroupBy(
                    el => new { el.name, el.code },
                    (key, group) => new
                    {
                        name = key.name,
                        code = key.code
                    }).ToList())
                {
                    // Both the file name and the SQL text are encoded, so the SQL shows as plain
                    // text on one line.
                    AddLine("<p style='" + style + $"'>{HtmlText(el.name)}: {HtmlText(el.code)}</p>");
                }
                SlideBlockEnd();
            }
            // Closes the outer "Embedded SQL Info" block, which contains the dynamic block when
            // there is one.
            SlideBlockEnd();
        }
    }
}
