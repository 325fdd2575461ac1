/*
 * Gathers the source files of one language from files and folders the user picks, sorts them into
 * workspaces, project groups, projects and separate files, and shows that structure in a WinForms
 * TreeView and an HTML report. The constructor fixes the language from the simple name of T.
 * CollectFilesInfo has to run first: it fills AllFiles and counts lines. CollectWorkspacesInfo,
 * CollectProjectsInfo and CollectSeparateFilesInfo then fill the category lists as filtered views
 * of AllFiles, and language-specific subclasses fill in the work through virtual hooks. DrawTree
 * reads those lists, feeds Report through paired TreeNodeStart/TreeNodeEnd calls, and copies
 * missing or failed items under a "Missed Nodes" root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

namespace CommonFunctionality
{
    /// <summary>
    /// T is built through Activator with three arguments (a FoundFile, null, and null or content
    /// text), so every T must have a public constructor that accepts them, or Activator throws
    /// MissingMethodException.
    /// </summary>
    public class CollectingBaseInfo<T> where T : CommonFileStruct
    {
        /// <summary>
        /// Filled by CollectWorkspacesInfo with every file in AllFiles whose extension type is
        /// "Workspace".
        /// </summary>
        public List<T> Workspaces = new List<T>();
        /// <summary>
        /// Filled by CollectWorkspacesInfo with "Project Group" files that were not already
        /// analyzed through a workspace.
        /// </summary>
        public List<T> ProjectGroups = new List<T>();
        /// <summary>
        /// CollectProjectsInfo ends by setting this to every "Project" file, analyzed or not, so
        /// DrawTree lists them all.
        /// </summary>
        public List<T> Projects = new List<T>();
        public List<T> Libraries = new List<T>();
        /// <summary>
        /// Filled by CollectSeparateFilesInfo and appended to by AnalyzeFile, then shown as the
        /// last tree section.
        /// </summary>
        public List<T> SeparateFiles = new List<T>();
        /// <summary>
        /// Full names of Delphi .inc, .dfm, .nfm and .dof files that CollectFilesInfo does not turn
        /// into T instances; they are handed to AnalyzeFiles.
        /// </summary>
        public List<string> SkippedFiles = new List<string>();
        /// <summary>
        /// Set in the constructor and compared as plain text throughout ("Cobol", "Delphi",
        /// "PowerBuilder", "VisualFoxPro"); it stays null when T's name matches no case, and such a
        /// run takes the general branches.
        /// </summary>
        public string Language;
        public string Title;
        /// <summary>
        /// Known extensions, used both to filter folder scans and to swap each file's FileExtension
        /// for the matching known entry, which becomes null when nothing matches.
        /// </summary>
        public KnownExtensions KnownExtensionsInfo;
        /// <summary>
        /// Set to true by CreateMissedNodes once the "Missed Nodes" root exists, so AddMissedNode
        /// can skip creating it again.
        /// </summary>
        public bool MissedExistsNode;
        public string extractPath = String.Empty;
        /// <summary>
        /// Receives the nested structure from DrawTree and produces the HTML that GetInfo wraps.
        /// </summary>
        public BaseReporter<T> Report = new BaseReporter<T>();
        /// <summary>
        /// Master list of every T found or referenced. Path lookups against it compare lower-cased
        /// paths, and the category lists are filtered from it.
        /// </summary>
        private UnicFileList<T> _allFiles = new UnicFileList<T>(new List<T>());
        /// <summary>
        /// The setter replaces the whole list; CollectSeparateFilesInfo uses it to store a
        /// reordered copy.
        /// </summary>
        public UnicFileList<T> AllFiles
        {
            get
            {
                return _allFiles;
            }
            set
            {
                _allFiles = value;
            }
        }
        /// <summary>
        /// Paths that AnalyzeGroups attaches to a project group. Duplicates are removed there
        /// before use.
        /// </summary>
        public List<string> fileNames = new List<string>();

        /// <summary>
        /// Embedded SQL found in files, as (file name, statement, dynamic flag). The base
        /// CollectEmbeddedSQL returns this list, and GetInfo passes it to the report.
        /// </summary>
        public List<(string fileName, string esql, bool isDyn)> embeddedSQL = new List<(string fileName, string esql, bool isDyn)>();

        /// <summary>
        /// Maps the simple type name of T to a display language and a short title. For example, T =
        /// PBFile gives Language "PowerBuilder" and Title "PB". A T whose name is not listed leaves
        /// both null.
        /// </summary>
        public CollectingBaseInfo(List<string> inputFilesAndFolders)
        {
            KnownExtensionsInfo = new KnownExtensions();
            // Type.Name carries no namespace, so only the bare class name decides the language.
            switch (typeof(T).Name)
            {
                case "DelphiFile":
                    Language = "Delphi";
                    Title = "DL";
                    break;
                case "PBFile":
                    Language = "PowerBuilder";
                    Title = "PB";
                    break;
                case "VBFile":
                    Language = "Visual Basic";
                    Title = "VB";
                    break;
                case "CobolFile":
                    Language = "Cobol";
                    Title = "CBL";
                    break;
                case "ProgressFile":
                    Language = "Progress 4GL";
                    Title = "P4GL";
                    break;
                case "VFPFile":
                    Language = "VisualFoxPro";
                    Title = "VFP";
                    break;
                case "OFFile":
                    Language = "Oracle Forms";
                    Title = "OF";
                    break;
                case "InformixFile":
                    Language = "Informix 4GL";
                    Title = "I4GL";
                    break;
                case "CPPFile":
                    Language = "C++";
                    Title = "C/C++";
                    break;
            }
        }


        /// <summary>
        /// Return basic information about workspaces, groups, projects and libraries.
        /// Returns TRUE if all files are collected, FALSE - canceled by user
        /// </summary>
        public bool CollectFilesInfo(List<string> inputFilesAndFolders, ProgressBar pb, Label percentage)
        {
            // Turns each input path into FoundFile entries and creates one T per file in AllFiles
            // (through GetAllFiles for Cobol). It then calls LineCountInfo on each readable file
            // while moving the progress bar by 20 units in total. It returns false when the user
            // aborts on a bad path or when no file is found, and true otherwise, even if some line
            // counts failed.
            bool isDirectory = false;
            List<FoundFile> files = new List<FoundFile>();

            for (int k = 0; k < inputFilesAndFolders.Count; k++)
            {
                try
                {
                    // GetAttributes throws for a path that does not exist, which leads to the
                    // dialog below. The path is then made absolute, so FoundFile stores full paths
                    // and absolute base folders.
                    isDirectory = File.GetAttributes(inputFilesAndFolders[k]).HasFlag(FileAttributes.Directory);
                    inputFilesAndFolders[k] = Path.GetFullPath(inputFilesAndFolders[k]);
                }
                catch (Exception ex)
                {
                    // Yes skips only this entry and goes on with the next one. No returns false at
                    // once; AllFiles has not been touched at that point.
                    var result = MessageBox.Show(ex.Message + "\r\n\r\nDo you want to ignore it and proceed?", "Not found!", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                    if (result == DialogResult.Yes)
                        continue;
                    else
                        return false;
                }
                
                // For non-Cobol folders, a recursive scan keeps only files whose lower-cased path
                // ends in "." plus a known extension name, so extension names must be lower-case
                // to match. Each file keeps the selected folder as its base folder; for example
                // "Src\Unit1.PAS" matches the name "pas".
                if (isDirectory && Language != "Cobol")
                    Directory.GetFiles(inputFilesAndFolders[k], "*.*", SearchOption.AllDirectories)
                             .Where(file => KnownExtensionsInfo.Extensions.Any(ext => file.ToLower().EndsWith("." + ext.Name)))
                             .ToList().ForEach(f => { files.Add(new FoundFile(f, inputFilesAndFolders[k])); });
                else if (isDirectory && Language == "Cobol")
                    Directory.GetFiles(inputFilesAndFolders[k], "*.*", SearchOption.AllDirectories)
                             .ToList().ForEach(f => { files.Add(new FoundFile(f, inputFilesAndFolders[k])); });
                else 
                    files.Add(new FoundFile(inputFilesAndFolders[k], Path.GetDirectoryName(inputFilesAndFolders[k])));
            }
            // Removes entries that FoundFile's equality treats as the same, such as a file reached
            // through two overlapping inputs.
            files = files.Distinct().ToList();

            // With nothing found, the bar still jumps the whole 20-unit share. The label shows the
            // bar value minus one, so a bar at 21 reads "20%".
            if (files.Count == 0)
            {
                pb.Increment(20);
                pb.Update();
                percentage.Text = (pb.Value - 1).ToString() + "%";
                percentage.Update();
                MessageBox.Show("There are no source files with the necessary extensions in the selected directories!", "Not found!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                return false;
            }

            // Cobol leaves creating T instances to the GetAllFiles override. The base hook adds
            // nothing, so AllFiles stays empty and the 20-unit jump below is taken.
            if (Language == "Cobol")
                GetAllFiles(files);
            else
            {
                // Every other language gets one T per found file, except the Delphi extensions
                // below. The EndsWith tests are case-sensitive, so ".DFM" is not skipped.
                foreach (FoundFile file in files)
                {

                    //no need to start analysis for that kind of files for now
                    if (Language == "Delphi" && (file.FullFileName.EndsWith(".inc") || file.FullFileName.EndsWith(".dfm") || file.FullFileName.EndsWith(".nfm") || file.FullFileName.EndsWith(".dof")))
                    {
                        SkippedFiles.Add(file.FullFileName);
                        continue;
                    }

                    // The FileExtension set by T's constructor is replaced by the KnownExtensions
                    // entry with the same lower-cased name. It is null when no entry matches,
                    // which is why later filters use ?. on it.
                    T newFile = (T)Activator.CreateInstance(typeof(T), file, null, null);
                    newFile.FileExtension = KnownExtensionsInfo.Extensions.Where(c => c.Name == newFile.FileExtension.Name.ToLower()).FirstOrDefault();

                    AllFiles.Add(newFile);
                }
            }

            // Failures are gathered so that one dialog reports them all after the loop, instead of
            // one dialog per file.
            List<string> lineErrors = new List<string>();
            if (AllFiles.Count > 0)
            {
                int currentProgress = 0, currentBreak = 1;
                // The step is 20 divided by the file count, plus 0.000001 so that rounding down
                // cannot keep the last file short of 20. For 6 files, 20/6 rounds to 3.333333 and
                // six of them give 19.999998; with the extra amount the step is 3.333334 and six
                // give 20.000004, which reaches break 20.
                decimal percentageStep = Math.Round(20m / AllFiles.Count, 6) + 0.000001m;

                // DoEvents lets the form repaint and respond during a long run. The while loop may
                // add several units for one file: with 3 files the step is 6.666668, so the first
                // file alone moves the bar six units.
                foreach (var f in AllFiles)
                {
                    Application.DoEvents();
                    currentProgress++;
                    while (currentProgress * percentageStep >= currentBreak)
                    {
                        pb.Increment(1);
                        pb.Update();
                        currentBreak++;
                        percentage.Text = (pb.Value - 1).ToString() + "%";
                        percentage.Update();
                    }
                    try
                    {
                        // Line counting is skipped for the listed container and table formats and
                        // for files marked as not existing. A file with a null FileExtension
                        // passes every extension test and is counted.
                        if (f.FileExtension?.Name != "pbl"       //  not readable file
                            && f.FileExtension?.Name != "scx"    // FoxPro from here
                            && f.FileExtension?.Name != "frx"
                            && f.FileExtension?.Name != "lbx"
                            && f.FileExtension?.Name != "pjx"
                            && f.FileExtension?.Name != "mnx"
                            && f.FileExtension?.Name != "vcx"
                            && f.FileExtension?.Name != "dbf"
                            && f.FileExtension?.Name != "dbc"
                            && f.FileExist)
                            f.LineCountInfo();
                    }
                    catch (Exception ex)
                    {
                        lineErrors.Add(ex.Message + " element " + f.FullName);
                        CommonLog.WriteLog(this, ex.Message, ex.StackTrace);
                    }

                }
            }
            else
            {
                pb.Increment(20);
                pb.Update();
                percentage.Text = (pb.Value - 1).ToString() + "%";
                percentage.Update();
            }

            // Line-count errors only trigger this warning; the method still returns true.
            if (lineErrors.Count > 0)
                MessageBox.Show("LineCountInfo errors in " + lineErrors.Count.ToString() + " files", "Error!");

            return true;


      
        }

        /// <summary>
        /// Hook where the Cobol subclass turns the found files into AllFiles entries; the base does
        /// nothing.
        /// </summary>
        public virtual void GetAllFiles(List<FoundFile> files) { }

        /// <summary>
        /// To collect project groups with included projects (<projectName>*</projectName>)
        /// </summary>
        public virtual void CollectProjectGroupsInfo(T workspace = null) { }

        /// <summary>
        /// Takes the workspaces from AllFiles and lets CollectProjectGroupsInfo expand each one.
        /// Project groups still unanalyzed afterwards, meaning not reached through a workspace, go
        /// through AnalyzeGroups. Any exception is logged, and the lists keep whatever was filled
        /// before it.
        /// </summary>
        public void CollectWorkspacesInfo()
        {
            try
            {
                Workspaces = AllFiles.Where(file => file.FileExtension?.Type == "Workspace").ToList();

                if (Workspaces.Count != 0)
                    foreach (var workspace in Workspaces)
                        CollectProjectGroupsInfo(workspace);

                // IsAnalyzed is checked again inside the loop because AnalyzeGroups marks attached
                // entries as analyzed, and an earlier group can attach a later one.
                ProjectGroups = AllFiles.Where(file => file.FileExtension?.Type == "Project Group" && !file.IsAnalyzed).ToList();
                foreach (var projectGroup in ProjectGroups)
                    if (!projectGroup.IsAnalyzed)
                        AnalyzeGroups(projectGroup);
            }
            catch (Exception ex)
            {
                CommonLog.WriteLog(this, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// To analyze selected project groups
        /// </summary>
        /// <param name="projectGroup"></param>
        public virtual void AnalyzeGroups(T projectGroup)
        {
            // Attaches every path in fileNames to projectGroup as a child. An AllFiles entry with
            // the same path (ignoring case) is reused; otherwise a new T is added and its lines
            // are counted, unless it is a pbl or the file is absent. Files that exist go on to
            // AnalyzeProjects, and absent ones are flagged FileExist = false.
            try
            {
                // The list is deduplicated but not cleared, so every name it holds is attached to
                // this group.
                fileNames = fileNames.Distinct().ToList();

                foreach (var f in fileNames)
                {

                    // A null base folder is passed because these paths come from the group file,
                    // not from a scanned folder.
                    T projectFile = (T)Activator.CreateInstance(typeof(T), new FoundFile(f, null), null, null);
                    projectFile.FileExtension = KnownExtensionsInfo.Extensions.Where(c => c.Name == projectFile.FileExtension.Name.ToLower()).FirstOrDefault();

                    // Paths are compared lower-cased, so "C:\A\P.dpr" and "c:\a\p.dpr" resolve to
                    // one entry.
                    var tmp = AllFiles.Where(file => file.Path.ToLower() == projectFile.Path.ToLower()).FirstOrDefault();
                    if (tmp == null)
                    {
                        AllFiles.Add(projectFile);
                        if (projectFile.FileExtension.Name != "pbl" && File.Exists(f))
                            projectFile.LineCountInfo();
                    }
                    else
                        projectFile = tmp;

                    projectGroup.Children.Add(projectFile);
                    projectFile.Parent = projectGroup;

                    if (File.Exists(f))
                        AnalyzeProjects(projectFile);
                    else
                        projectFile.FileExist = false;

                    // Flags the child as analyzed, so CollectProjectsInfo and
                    // CollectWorkspacesInfo skip it later.
                    projectFile.IsAnalyzed = true;
                }
            }
            catch (Exception ex)
            {
                CommonLog.WriteLog(this, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Base hook returning a new empty list on each call; subclasses supply the group's project
        /// names.
        /// </summary>
        public virtual List<string> CollectGroupsProjectsNames(T file)
        {
            List<string> returnValues = new List<string>();
            return returnValues;
        }
        /// <summary>
        /// To collect separate projects with modules and includes (<module>, <FlFiles>, etc.)
        /// </summary>
        public void CollectProjectsInfo()
        {
            // Analyzes only project files that exist and have not been analyzed, for example not
            // already through a group. Projects is then rebuilt with every project-type file so
            // the tree shows analyzed and missing projects as well.
            try
            {
                Projects = AllFiles.Where(file => file.FileExtension?.Type == "Project" && !file.IsAnalyzed && file.FileExist).ToList();
                foreach (var project in Projects)
                {
                    AnalyzeProjects(project);
                }
                Projects = AllFiles.Where(file => file.FileExtension?.Type == "Project").ToList();
            }
            catch (Exception ex)
            {
                CommonLog.WriteLog(this, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// To analyze selected projects
        /// </summary>
        /// <param name="projectFile"></param>
        /// <param name="path"></param>
        /// <param name="encoded"></param>
        public virtual void AnalyzeProjects(T projectFile, string path = null, bool encoded = false, string fullContent = "")
        {
            // Attaches the file at path to projectFile. It reuses an AllFiles entry with the same
            // path, or creates a T from path, the project's base folder and fullContent. Lines are
            // counted only for non-empty content that is neither encoded nor already analyzed;
            // encoded files are flagged instead. path must not be null: a null path throws at the
            // lookup below, and the catch only logs it.
            try
            {
                // Keeps the UI responsive while many project members are attached one by one.
                Application.DoEvents();
                T tmp = AllFiles.Where(file => file.Path.ToLower() == path.ToLower()).FirstOrDefault();
                T commonFile = tmp ?? (T)Activator.CreateInstance(typeof(T), new FoundFile(path, projectFile.BaseFolder), null, fullContent);

                // The second lookup uses the Path computed by T's constructor, which may differ
                // from the raw path argument, so an existing entry is still found.
                tmp = tmp ?? AllFiles.Where(file => file.Path.ToLower() == commonFile.Path.ToLower()).FirstOrDefault();
                // When an entry already exists, the freshly built object is dropped and the
                // existing one is used.
                commonFile = tmp ?? commonFile;

                commonFile.FileExtension = KnownExtensionsInfo.Extensions.Where(c => c.Name == commonFile.FileExtension.Name?.ToLower()).FirstOrDefault();

                // A child with the same path is attached only once, however many times the project
                // references it.
                if (projectFile.Children.Where(x => x.Path.ToLower() == commonFile.Path.ToLower()).Count() == 0)
                {
                    projectFile.Children.Add(commonFile);
                    commonFile.Parent = projectFile;
                }

                // Empty content skips counting, but the entry is still marked analyzed below.
                if (!string.IsNullOrEmpty(commonFile.FullContent))
                {
                    if (!encoded)
                    {
                        if (!commonFile.IsAnalyzed)
                            commonFile.LineCountInfo();
                    }
                    else
                        commonFile.IsEncoded = encoded;
                }
                commonFile.IsAnalyzed = true;
                // Only an entry that neither lookup found is new, so only then is it added to
                // AllFiles.
                if (tmp == null)
                {
                    AllFiles.Add(commonFile);
                }


            }
            catch (Exception ex)
            {
                CommonLog.WriteLog(this, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// To collect separate non-agregated files
        /// </summary>
        public void CollectSeparateFilesInfo()
        {
            try
            {
                // Rebuilds AllFiles in display order: existing files first, then (because false
                // sorts before true) files that did not fail, are referenced and are not encoded.
                // The later views, the tree and the report follow this order.
                AllFiles = new UnicFileList<T>(AllFiles
                                                .OrderByDescending(a => a.FileExist)    //descending
                                                .ThenBy(b => b.FailedToAnalyze)         //ascending
                                                .ThenBy(c => c.IsNotReferenced)         //ascending
                                                .ThenBy(d => d.IsEncoded));     //ascending

                // Drops srx and srj files, unions in Cobol files with an empty extension name,
                // then keeps either unanalyzed "Common" files or any Cobol file; && binds tighter
                // than ||. An analyzed Cobol file therefore stays in the list, while an analyzed
                // Delphi "Common" file does not.
                SeparateFiles = AllFiles.Where(s => s.FileExtension?.Name != "srx"
                                                 && s.FileExtension?.Name != "srj")
                                                .Union(AllFiles.Where(c => c.FileExtension?.Name == "" && c.Language == "Cobol"))
                                                .Where(file => file.FileExtension?.Type == "Common" && !file.IsAnalyzed || (file.Language == "Cobol")).ToList();

                // The override analyzes each separate file and receives the skipped Delphi names
                // as well.
                AnalyzeFiles(SeparateFiles, SkippedFiles);
            }
            catch (Exception ex)
            {
                CommonLog.WriteLog(this, ex.Message, ex.StackTrace);
            }

        }
        /// <summary>
        /// To analyze selected files
        /// </summary>
        /// <param name="files"></param>
        public virtual void AnalyzeFiles(List<T> files, List<string> skippedFiles = null) { }

        /// <summary>
        /// Flattens one file or a List&lt;CommonFileStruct&gt; into a parent-first list of
        /// descendants whose extension is needed for analysis. A List&lt;T&gt; is not a
        /// List&lt;CommonFileStruct&gt; because generic lists are invariant, so callers convert
        /// with ToList&lt;CommonFileStruct&gt;(), as DrawTree does.
        /// </summary>
        public List<CommonFileStruct> GetAllChildrens(Object listFiles)
        {
            List<CommonFileStruct> returnValue = new List<CommonFileStruct>();
            if (listFiles is List<CommonFileStruct>)
            {
                foreach (CommonFileStruct file in listFiles as List<CommonFileStruct>)
                {
                    GetRecursiveChild(file, returnValue);
                }
            }
            else GetRecursiveChild(listFiles as CommonFileStruct, returnValue);
            return returnValue;
        }

        /// <summary>
        /// Adds the file before its children, and only when it has an extension marked
        /// IsNeededForAnalysis; children are visited even when the parent is not added. Children
        /// must form a tree for the recursion to end.
        /// </summary>
        private void GetRecursiveChild(CommonFileStruct file, List<CommonFileStruct> neededFiles)
        {
            if (file.FileExtension?.IsNeededForAnalysis ?? false)
                neededFiles.Add(file);
            foreach (CommonFileStruct cFile in file.Children)
            {
                GetRecursiveChild(cFile, neededFiles);
            }
        }

        /// <summary>
        /// To collect and display general information tree
        /// </summary>
        /// <param name="tree"></param>
        public void DrawTree(TreeView tree)
        {
            // Rebuilds the tree in four sections: Workspaces (workspace, group, project, module),
            // Project Groups, Separate Projects and Separate Files. Each level opens a Report node
            // before its children and closes it after them, so the report stays balanced. Node
            // Name is set to the Path so that later string lookups such as Nodes[workspace.Path]
            // return the node just added; the indexer returns the first node with that key.
            try
            {
                tree.Nodes.Clear();

                if (Workspaces.Count() > 0)
                {
                    Report.TreeNodeStart("Workspaces", GetAllChildrens(Workspaces.ToList<CommonFileStruct>()));
                    tree.Nodes.Add(new TreeNode() { Name = "Workspaces", Text = string.Format("Workspaces: ({0})", Workspaces.Count()), Tag = "Workspaces" });
                    foreach (var workspace in Workspaces)
                    {
                        // The child count is shown only when non-zero, for example "Main: (3)".
                        TreeNode tr = new TreeNode() { Name = workspace.Path, Text = workspace.Name + ((workspace.Children.Count() > 0) ? string.Format(": ({0})", workspace.Children.Count()) : ""), Tag = workspace.Path };
                        Report.TreeNodeStart(workspace.FullName, GetAllChildrens(workspace));
                        tree.Nodes["Workspaces"].Nodes.Add(tr);
                        foreach (T group in workspace.Children)
                        {
                            TreeNode t = new TreeNode() { Name = group.Path, Text = group.Name + ((group.Children.Count() > 0) ? string.Format(": ({0})", group.Children.Count()) : ""), Tag = group.Path };

                            // A missing file takes precedence over a failed analysis. The parent
                            // passed along is a new node named after the workspace, so the copy in
                            // "Missed Nodes" is grouped under the workspace's name.
                            if (!group.FileExist)
                                MarkMissedNode(t, tree, new TreeNode() { Name = workspace.Path, Text = workspace.Name, Tag = workspace.Path });
                            else if (group.FailedToAnalyze)
                                MarkFailedToAnalyzeNode(t, tree, new TreeNode() { Name = workspace.Path, Text = workspace.Name, Tag = workspace.Path });
                            // The missing flag passed to TreeNodeStart is passed again to the
                            // matching TreeNodeEnd further down.
                            Report.TreeNodeStart(group.FullName, GetAllChildrens(group), !group.FileExist);
                            tree.Nodes["Workspaces"].Nodes[workspace.Path].Nodes.Add(t);
                            foreach (T project in group.Children)
                            {
                                TreeNode trp = new TreeNode() { Name = project.Path, Text = project.Name + ((project.Children.Count() > 0) ? string.Format(": ({0})", project.Children.Count()) : ""), Tag = project.Path };
                                if (!project.FileExist) MarkMissedNode(trp, tree, new TreeNode() { Name = workspace.Path, Text = workspace.Name, Tag = workspace.Path });
                                else if (project.FailedToAnalyze) MarkFailedToAnalyzeNode(trp, tree, new TreeNode() { Name = workspace.Path, Text = workspace.Name, Tag = workspace.Path });
                                Report.TreeNodeStart(project.FullName, GetAllChildrens(project), !project.FileExist);
                                tree.Nodes["Workspaces"].Nodes[workspace.Path].Nodes[group.Path].Nodes.Add(trp);
                                foreach (var module in project.Children)
                                {
                                    TreeNode trf = new TreeNode() { Name = module.Path, Text = module.FullName, Tag = module.Path };
                                    if (!module.FileExist) MarkMissedNode(trf, tree, new TreeNode() { Name = workspace.Path, Text = workspace.Name, Tag = workspace.Path });
                                    else if (module.FailedToAnalyze) MarkFailedToAnalyzeNode(trf, tree, new TreeNode() { Name = workspace.Path, Text = workspace.Name, Tag = workspace.Path });
                                    tree.Nodes["Workspaces"].Nodes[workspace.Path].Nodes[group.Path].Nodes[project.Path].Nodes.Add(trf);
                                }
                                Report.TreeNodeEnd(!project.FileExist);
                            }
                            Report.TreeNodeEnd(!group.FileExist);
                        }
                        // Closes the workspace; the next call closes the whole Workspaces section.
                        Report.TreeNodeEnd();
                    }
                    Report.TreeNodeEnd();
                }

                if (ProjectGroups.Count() > 0)
                {
                    // PowerBuilder names this section "Targets" in both the report and the tree.
                    Report.TreeNodeStart((Language == "PowerBuilder") ? "Targets" : "Project Groups", GetAllChildrens(ProjectGroups.ToList<CommonFileStruct>()));
                    tree.Nodes.Add(new TreeNode() { Name = "Project Groups", Text = (Language == "PowerBuilder") ? string.Format("Targets: ({0})", ProjectGroups.Count()) : string.Format("Project Groups: ({0})", ProjectGroups.Count()), Tag = "Project groups" });
                    foreach (T projectGroup in ProjectGroups)
                    {
                        TreeNode tr = new TreeNode() { Name = projectGroup.Path, Text = projectGroup.Name + ((projectGroup.Children.Count() > 0) ? string.Format(": ({0})", projectGroup.Children.Count()) : ""), Tag = projectGroup.Path };
                        Report.TreeNodeStart(projectGroup.FullName, GetAllChildrens(projectGroup));
                        tree.Nodes["Project Groups"].Nodes.Add(tr);
                        foreach (var project in projectGroup.Children)
                        {
                            // Outside PowerBuilder, a project is labelled "Project: name" with no
                            // child count.
                            TreeNode t = new TreeNode() { Name = project.Path, Text = (Language == "PowerBuilder") ? project.Name + ((project.Children.Count() > 0) ? string.Format(": ({0})", project.Children.Count()) : "") : "Project: " + project.Name, Tag = project.Path };

                            if (!project.FileExist)
                                MarkMissedNode(t, tree, new TreeNode() { Name = projectGroup.Path, Text = projectGroup.Name, Tag = projectGroup.Path });
                            else if (project.FailedToAnalyze)
                                MarkFailedToAnalyzeNode(t, tree, new TreeNode() { Name = projectGroup.Path, Text = projectGroup.Name, Tag = projectGroup.Path });
                            Report.TreeNodeStart(project.FullName, GetAllChildrens(project), !project.FileExist);
                            tree.Nodes["Project Groups"].Nodes[projectGroup.Path].Nodes.Add(t);
                            foreach (var module in project.Children)
                            {
                                TreeNode trf = new TreeNode() { Name = module.Path, Text = module.FullName, Tag = module.Path };
                                if (!module.FileExist) MarkMissedNode(trf, tree, new TreeNode() { Name = projectGroup.Path, Text = projectGroup.Name, Tag = projectGroup.Path });
                                else if (module.FailedToAnalyze) MarkFailedToAnalyzeNode(trf, tree, new TreeNode() { Name = projectGroup.Path, Text = projectGroup.Name, Tag = projectGroup.Path });
                                // Encoding is marked after any missing or failed mark. The node
                                // turns blue and keeps both suffixes, such as "a.pas (missed)
                                // (encoded)", while the copy already cloned into "Missed Nodes"
                                // stays red.
                                if (module.IsEncoded) MarkEncodedNode(trf);

                                tree.Nodes["Project Groups"].Nodes[projectGroup.Path].Nodes[project.Path].Nodes.Add(trf);
                            }
                            Report.TreeNodeEnd(!project.FileExist);
                        }
                        Report.TreeNodeEnd();
                    }
                    Report.TreeNodeEnd();
                }

                if (Projects.Count() > 0)
                {
                    // The report title has two variants, but the tree label has three:
                    // PowerBuilder libraries, VisualFoxPro Projects, and Separate Projects for
                    // everything else.
                    Report.TreeNodeStart((Language == "PowerBuilder") ? "PowerBuilder libraries" : "Separate Projects", GetAllChildrens(Projects.ToList<CommonFileStruct>()));
                    tree.Nodes.Add(new TreeNode() { Name = "Separate Projects", Text = ((Language == "PowerBuilder")
                                                                                        ? string.Format("PowerBuilder libraries: ({0})", Projects.Count())
                                                                                        : (Language == "VisualFoxPro")
                                                                                        ? string.Format("Projects: ({0})", Projects.Count())
                                                                                        : string.Format("Separate Projects: ({0})", Projects.Count())),
                    Tag = "Separate projects" });

                    foreach (T separateProject in Projects)
                    {
                        // For VisualFoxPro, each project gets a fixed set of category folders, and
                        // each member is filed under one of them by its extension. A member whose
                        // extension is not listed is left out of the project, though a missing or
                        // failed one still gets its copy under "Missed Nodes".
                        if (Language == "VisualFoxPro")
                        {
                            TreeNode tr = new TreeNode() { Name = separateProject.Path, Text = separateProject.Name + ((separateProject.Children.Count() > 0) ? string.Format(": ({0})", separateProject.Children.Count()) : ""), Tag = separateProject.Path };
                            Report.TreeNodeStart(separateProject.FullName, GetAllChildrens(separateProject));
                            tree.Nodes["Separate Projects"].Nodes.Add(tr);

                            TreeNode trData = new TreeNode() { Name = "Data", Text = "Data:" };
                            tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes.Add(trData);

                            TreeNode trBases = new TreeNode() { Name = "DataBases", Text = "DataBases:" };
                            tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Data"].Nodes.Add(trBases);
                            TreeNode trFTables = new TreeNode() { Name = "FreeTables", Text = "FreeTables:" };
                            tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Data"].Nodes.Add(trFTables);
                            TreeNode trQ = new TreeNode() { Name = "Queries", Text = "Queries:" };
                            tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Data"].Nodes.Add(trQ);

                            TreeNode trDoc = new TreeNode() { Name = "Documents", Text = "Documents:" };
                            tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes.Add(trDoc);
                            TreeNode trForms = new TreeNode() { Name = "Forms", Text = "Forms:" };
                            tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Documents"].Nodes.Add(trForms);
                            TreeNode trRep = new TreeNode() { Name = "Reports", Text = "Reports:" };
                            tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Documents"].Nodes.Add(trRep);
                            TreeNode trLab = new TreeNode() { Name = "Labels", Text = "Labels:" };
                            tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Documents"].Nodes.Add(trLab);

                            TreeNode trLibs = new TreeNode() { Name = "ClassLibraries", Text = "Class Libraries:" };
                            tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes.Add(trLibs);

                            TreeNode trCode = new TreeNode() { Name = "Code", Text = "Code:" };
                            tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes.Add(trCode);
                            TreeNode trPrg = new TreeNode() { Name = "Programs", Text = "Programs:" };
                            tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Code"].Nodes.Add(trPrg);
                            TreeNode trApi = new TreeNode() { Name = "APILibraries", Text = "APILibraries:" };
                            tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Code"].Nodes.Add(trApi);
                            TreeNode trApp = new TreeNode() { Name = "Applications", Text = "Applications:" };
                            tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Code"].Nodes.Add(trApp);

                            TreeNode trOther = new TreeNode() { Name = "Other", Text = "Other:" };
                            tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes.Add(trOther);
                            TreeNode trMnx = new TreeNode() { Name = "Menus", Text = "Menus:" };
                            tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Other"].Nodes.Add(trMnx);
                            TreeNode trH = new TreeNode() { Name = "TextFiles", Text = "TextFiles:" };
                            tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Other"].Nodes.Add(trH);
                            TreeNode trOthers = new TreeNode() { Name = "Others", Text = "Others:" };
                            tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Other"].Nodes.Add(trOthers);

                            foreach (var module in separateProject.Children)
                            {
                                TreeNode trf = new TreeNode() { Name = module.Path, Text = module.FullName, Tag = module.Path };
                                if (!module.FileExist) MarkMissedNode(trf, tree, new TreeNode() { Name = separateProject.Path, Text = separateProject.Name, Tag = separateProject.Path });
                                else if (module.FailedToAnalyze) MarkFailedToAnalyzeNode(trf, tree, new TreeNode() { Name = separateProject.Path, Text = separateProject.Name, Tag = separateProject.Path });
                                // FileExtension must be non-null here, as the extension name is
                                // read without a null check.
                                switch (module.FileExtension.Name)
                                {
                                    case "prg":
                                        tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Code"].Nodes["Programs"].Nodes.Add(trf);
                                        break;
                                    case "mnx":
                                        tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Other"].Nodes["Menus"].Nodes.Add(trf);
                                        break;
                                    case "scx":
                                        tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Documents"].Nodes["Forms"].Nodes.Add(trf);
                                        break;
                                    case "frx":
                                        tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Documents"].Nodes["Reports"].Nodes.Add(trf);
                                        break;
                                    case "vcx":
                                        tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["ClassLibraries"].Nodes.Add(trf);
                                        break;
                                    case "h":
                                        tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Other"].Nodes["TextFiles"].Nodes.Add(trf);
                                        break;
                                    case "dbc":
                                        tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Data"].Nodes["DataBases"].Nodes.Add(trf);
                                        // Each table in a database becomes a child of the database
                                        // node, named by replacing the file name in its path with
                                        // the table name plus ".dbf". For example "C:\d\sales.dbc"
                                        // with table "orders" gives "C:\d\orders.dbf".
                                        // Nodes[module.Path] finds the node added just above.
                                        foreach (var tab in module.Tables)
                                        {
                                            TreeNode tbl = new TreeNode()
                                            {
                                                Name = module.Path.Replace(module.FullName, tab + ".dbf"),
                                                Text = tab,
                                                Tag = module.Path.Replace(module.FullName, tab + ".dbf"),
                                            };
                                            tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Data"].Nodes["DataBases"].Nodes[module.Path].Nodes.Add(tbl);
                                        }
                                        break;
                                    case "dbf":
                                        tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Data"].Nodes["FreeTables"].Nodes.Add(trf);
                                        break;
                                    case "qpr":
                                        tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Data"].Nodes["Queries"].Nodes.Add(trf);
                                        break;
                                    case "lbx":
                                        tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes["Documents"].Nodes["Labels"].Nodes.Add(trf);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            Report.TreeNodeEnd();
                        }
                        else
                        {
                            // Other languages list a project's members directly under the project,
                            // with no category folders.
                            TreeNode tr = new TreeNode() { Name = separateProject.Path, Text = separateProject.Name + ((separateProject.Children.Count() > 0) ? string.Format(": ({0})", separateProject.Children.Count()) : ""), Tag = separateProject.Path };
                            Report.TreeNodeStart(separateProject.FullName, GetAllChildrens(separateProject));
                            tree.Nodes["Separate Projects"].Nodes.Add(tr);
                            foreach (var module in separateProject.Children)
                            {
                                TreeNode trf = new TreeNode() { Name = module.Path, Text = module.FullName, Tag = module.Path };
                                if (!module.FileExist) MarkMissedNode(trf, tree, new TreeNode() { Name = separateProject.Path, Text = separateProject.Name, Tag = separateProject.Path });
                                else if (module.FailedToAnalyze) MarkFailedToAnalyzeNode(trf, tree, new TreeNode() { Name = separateProject.Path, Text = separateProject.Name, Tag = separateProject.Path });
                                if (module.IsEncoded) MarkEncodedNode(trf);

                                tree.Nodes["Separate Projects"].Nodes[separateProject.Path].Nodes.Add(trf);
                            }
                            Report.TreeNodeEnd();
                        }
                    }
                    Report.TreeNodeEnd();

                }

                // PowerBuilder uses "PowerBuilder Files" as the report title and "Extracted Files"
                // as the tree label. The encoded mark comes first; only one of missing, not
                // referenced or failed applies, in that order, and it turns the node red. The
                // parent passed along is named after the file itself, so "Missed Nodes" gets one
                // group per file.
                if (SeparateFiles.Count() > 0)
                {
                    Report.TreeNodeStart((Language != "PowerBuilder") ? "Separate Files" : "PowerBuilder Files", GetAllChildrens(SeparateFiles.ToList<CommonFileStruct>()));
                    tree.Nodes.Add(new TreeNode() { Name = "Separate Files", Text = (Language != "PowerBuilder") ? string.Format("Separate Files: ({0})", SeparateFiles.Count()) : string.Format("Extracted Files: ({0})", SeparateFiles.Count()), Tag = "Separate files" });
                    foreach (T file in SeparateFiles)
                    {
                        TreeNode tr = new TreeNode() { Name = file.Path, Text = file.FullName, Tag = file.Path };
                        if (file.IsEncoded) MarkEncodedNode(tr);
                        if (!file.FileExist)
                            MarkMissedNode(tr, tree, new TreeNode() { Name = file.Path, Text = file.FullName, Tag = file.Path });
                        else
                        if (file.IsNotReferenced)
                            MarkNotReferencedNode(tr, tree, new TreeNode() { Name = file.Path, Text = file.FullName, Tag = file.Path });
                        else
                        if (file.FailedToAnalyze)
                            MarkFailedToAnalyzeNode(tr, tree, new TreeNode() { Name = file.Path, Text = file.FullName, Tag = file.Path });
                        tree.Nodes["Separate Files"].Nodes.Add(tr);
                    }
                    Report.TreeNodeEnd();
                }
                // After an exception, the tree is left partly built and the error is only logged.
                tree.ExpandAll();
            }
            catch (Exception ex)
            {
                CommonLog.WriteLog(this, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// To analyze single file (available only if command line is passed)
        /// </summary>
        /// <param name="path"></param>
        /// <param name="encoded"></param>
        /// <param name="fullContent"></param>
        public virtual void AnalyzeFile(string path = null, bool encoded = false, string fullContent = "")
        {
            // Handles one file given on the command line and does nothing if it does not exist.
            // The new T is matched against AllFiles after replacing ".txt" with ".dfm" in its
            // lower-cased path, so "form1.txt" finds an existing "form1.dfm". Replace acts on
            // every ".txt" in the path, folder names included. Only an unmatched file is added to
            // SeparateFiles and AllFiles; either way the entry is marked analyzed.
            try
            {
                if (File.Exists(path))
                {
                    T commonFile = (T)Activator.CreateInstance(typeof(T), new FoundFile(path, null), null, fullContent);
                    commonFile.FileExtension = KnownExtensionsInfo.Extensions.Where(c => c.Name == commonFile.FileExtension.Name.ToLower()).FirstOrDefault();

                    T tmp = AllFiles.Where(file => file.Path.ToLower() == commonFile.Path.ToLower().Replace(".txt", ".dfm")).FirstOrDefault();
                    if (tmp == null)
                    {
                        SeparateFiles.Add(commonFile);
                        AllFiles.Add(commonFile);
                        if (!encoded)
                            commonFile.LineCountInfo();
                        else commonFile.IsEncoded = true;
                    }

                    if (tmp == null)
                        tmp = commonFile;

                    tmp.IsAnalyzed = true;
                }
            }
            catch (Exception ex)
            {
                CommonLog.WriteLog(this, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// To collect extension statistic and display in grid
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        public static List<ExtensionsCount> CollectExtensionsInfo(List<T> files)
        {
            // Counts the non-encoded files for each lower-cased extension name. Empty names are
            // dropped unless the first file's language is Cobol. GroupBy keeps the order in which
            // keys first appear, so pas, dfm, pas gives [pas: 2, dfm: 1]. Every non-encoded file
            // needs a non-null FileExtension.
            List<string> extensions = new List<string>();
            List<ExtensionsCount> returnValue = new List<ExtensionsCount>();

            files = files.Where(el => el.IsEncoded == false).ToList();
            foreach (var f in files)
            {
                extensions.Add(f.FileExtension.Name.ToLower());
            }
            if (files.Count > 0 && files[0].Language != "Cobol")
                extensions.RemoveAll(x => x == "");

            foreach (var x in extensions.GroupBy(s => s).Select(g => new
            {
                Name = g.Key,
                Count = g.Count()
            }))
            {
                returnValue.Add(new ExtensionsCount()
                {
                    name = x.Name,
                    count = x.Count
                });
            }
            return returnValue;
        }

        /// <summary>
        /// Hook for subclasses that gather type information; the base does nothing.
        /// </summary>
        public virtual void CollectTypes(List<T> files) { }

        /// <summary>
        /// To get list of controls from all forms for Delphi/CBuilder language
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        public static List<string> CollectControlsTypesInfo(List<T> files)
        {
            // Returns the control class names used in non-encoded Delphi .dfm/.nfm forms. Any
            // other language, or an empty list, yields an empty result, and the language is taken
            // from the first file only.
            List<string> returnValue = new List<string>();
            try
            {
                if (files.Count == 0)
                    return returnValue;
                if (files[0].Language == "Delphi")
                {
                    List<T> listControl = files.Where(el => (el.FileExtension.Name == "dfm" || el.FileExtension.Name == "nfm") && !(el.IsEncoded)).ToList();
                    HashSet<string> ctrlTypes = new HashSet<string>();
                    foreach (var dForm in listControl)
                    {
                        // Splits on CRLF when the content holds it, otherwise on "\n"; the final
                        // fallback is Environment.NewLine.
                        string eol = dForm.CleanContent.IndexOf(Environment.NewLine) != -1 ? Environment.NewLine : (dForm.CleanContent.IndexOf("\n") != -1 ? "\n" : Environment.NewLine);
                        // Keeps lines that start with "object" after trimming, or that contain
                        // "inherited" anywhere. The type is the text after ": ", or else after the
                        // first space, cut at any "[". "object Button1: TButton" gives "TButton",
                        // and "inherited Form2: TForm2 [0]" gives "TForm2".
                        var tmp = dForm.CleanContent.Split(new[] { eol }, StringSplitOptions.RemoveEmptyEntries).Where(c => c.Trim().StartsWith("object") || c.Contains("inherited"))
                            .Select(t => t.Trim().Contains(": ") ? t.Trim().Substring(t.Trim().IndexOf(": ") + 2) : t.Trim().Substring(t.Trim().IndexOf(" ") + 1))
                            .Select(t => t.Contains("[") ? t.Substring(0, t.IndexOf("[")).Trim() : t);
                        ctrlTypes.UnionWith(tmp);
                        // The query is re-evaluated here, and its first result (the form's own
                        // top-level class) is removed from the whole set, even if another form
                        // also added that name.
                        ctrlTypes.Remove(tmp.FirstOrDefault());

                    }
                    returnValue.AddRange(ctrlTypes.Distinct().ToList());
                }
                else return returnValue;
            } catch (Exception ex)
            {
                // The method is static, so there is no this for the log; a new object is passed
                // instead. If the failure happens before AddRange, the result is empty.
                CommonLog.WriteLog(new Object(), ex.Message, ex.StackTrace);
            }
                return returnValue;
        }                

        /// <summary>
        /// Turns the node red and adds the "(missed)" suffix before AddMissedNode clones it, so the
        /// copy carries the same text and color.
        /// </summary>
        private void MarkMissedNode(TreeNode tr, TreeView tree, TreeNode parentNode)
        {
            tr.ForeColor = System.Drawing.Color.Red;
            tr.Text += " (missed)";
            AddMissedNode(tr, tree, parentNode);
        }
        /// <summary>
        /// Same pattern as the missed mark, with a "(not referenced)" suffix.
        /// </summary>
        private void MarkNotReferencedNode(TreeNode tr, TreeView tree, TreeNode parentNode)
        {
            tr.ForeColor = System.Drawing.Color.Red;
            tr.Text += " (not referenced)";
            AddMissedNode(tr, tree, parentNode);
        }
        /// <summary>
        /// Same pattern, with a "(failed to analyze)" suffix.
        /// </summary>
        private void MarkFailedToAnalyzeNode(TreeNode tr, TreeView tree, TreeNode parentNode)
        {
            tr.ForeColor = System.Drawing.Color.Red;
            tr.Text += " (failed to analyze)";
            AddMissedNode(tr, tree, parentNode);
        }
        /// <summary>
        /// Encoding only changes the color and label; it adds no copy to "Missed Nodes".
        /// </summary>
        private void MarkEncodedNode(TreeNode tr)
        {
            tr.ForeColor = System.Drawing.Color.Blue;
            tr.Text += " (encoded)";
        }

        /// <summary>
        /// Adds a copy of tr under "Missed Nodes", in a group keyed by parentNode.Name, creating
        /// the root the first time. A clone is added because a TreeNode can belong to only one
        /// collection, and tr is added to its own section afterwards.
        /// </summary>
        private void AddMissedNode(TreeNode tr, TreeView tree, TreeNode parentNode)
        {
            parentNode.ForeColor = System.Drawing.Color.Red;
            if (MissedExistsNode)
            {
                CheckIfNodeExistsInMissed(tree, parentNode);
                tree.Nodes["Missed Nodes"].Nodes[parentNode.Name].Nodes.Add((TreeNode)tr.Clone());
            }
            else
            {
                CreateMissedNodes(tree);
                CheckIfNodeExistsInMissed(tree, parentNode);
                tree.Nodes["Missed Nodes"].Nodes[parentNode.Name].Nodes.Add((TreeNode)tr.Clone());
            }
        }

        /// <summary>
        /// If a group with that name already exists, the new parentNode is discarded, and later
        /// items for the same container share the first group.
        /// </summary>
        private void CheckIfNodeExistsInMissed(TreeView tree, TreeNode parentNode)
        {
            if (!tree.Nodes["Missed Nodes"].Nodes.ContainsKey(parentNode.Name))
                tree.Nodes["Missed Nodes"].Nodes.Add(parentNode);

        }

        /// <summary>
        /// The root is appended to the top-level nodes when the first problem item is met, so it
        /// sits after whichever section was being drawn. For example, a first failure inside
        /// Project Groups places it between "Project Groups" and "Separate Projects".
        /// </summary>
        private void CreateMissedNodes(TreeView tr)
        {
            if (!tr.Nodes.ContainsKey("Missed Nodes"))
                tr.Nodes.Add(new TreeNode() { Name = "Missed Nodes", Text = "Missed Nodes", Tag = "Missed Nodes", ForeColor = System.Drawing.Color.Red });
            MissedExistsNode = true;
        }
        /// <summary>
        /// The base returns the shared embeddedSQL list itself and ignores its arguments; overrides
        /// extract the statements.
        /// </summary>
        public virtual List<(string fileName, string esql, bool isDyn)> CollectEmbeddedSQL(T file, bool codeFile = true) { return embeddedSQL; }

        /// <summary>
        /// to get general HTML report info
        /// </summary>
        /// <returns>HTML string</returns>
        public string GetInfo()
        {
            // Starts the report, lets it write the source-file summary, then appends the closing
            // div, body and html tags after GetHTML's output. If the summary step throws, it is
            // logged and whatever HTML was produced is still returned.
            StringBuilder infoString = new StringBuilder();

            Report.StartHTML();
            try
            {
                Report.SelSourceFilesInfo(AllFiles, null, embeddedSQL, "font-weight: bold");
            }
            catch (Exception ex)
            {
                CommonLog.WriteLog(this, ex.Message, ex.StackTrace);
            }
            infoString.Append(Report.GetHTML());

            infoString.AppendLine("</div>");
            infoString.AppendLine("</body>");
            infoString.AppendLine("</html>");

            return infoString.ToString();
        }
    }
}
