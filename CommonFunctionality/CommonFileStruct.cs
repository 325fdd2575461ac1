using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace CommonFunctionality
{
    /// <summary>
    /// Base class which contain all main methods
    /// </summary>
    public abstract class CommonFileStruct
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="path">File path</param>
        /// <param name="fileType"></param>
        /// <param name="fullContent"></param>
        protected CommonFileStruct(FoundFile path, string fileType = null, string fullContent = null)
        {
            // With no path the object stays unset: Path, Name and FileExtension remain null and
            // ContentInLines is never filled.
            if (path == null || string.IsNullOrEmpty(path.FullFileName))
            {
                return;
            }
            BaseFolder = path.BaseFolder;
            FileType = fileType;
            FullContent = fullContent;
            Path = System.IO.Path.GetFullPath(path.FullFileName);
            // The extension is stored without its leading dot, so "main.prg" gives the name "prg".
            FileExtension = new Extension(null, System.IO.Path.GetExtension(Path).TrimStart('.'), true);
            // A separator is appended so callers can join a file name directly onto FolderPath.
            FolderPath = System.IO.Path.GetDirectoryName(Path) + System.IO.Path.DirectorySeparatorChar;
            Name = System.IO.Path.GetFileNameWithoutExtension(Path);
            if (!File.Exists(Path))
            {
                // Try to find file
                if (!string.IsNullOrEmpty(BaseFolder) && Directory.Exists(BaseFolder) )
                {
                    // The pattern ends with a wildcard, so a file whose extension only starts with
                    // the expected one also matches; the first hit in any subfolder is taken.
                    List<string> allfounds = Directory.GetFiles(BaseFolder, Name + "." + FileExtension.Name + "*", SearchOption.AllDirectories).ToList();
                    if (allfounds.Count > 0)
                    {
                        Path = allfounds[0];
                        FolderPath = System.IO.Path.GetDirectoryName(Path) + System.IO.Path.DirectorySeparatorChar;
                        FileExist = true;
                    }
                }
                else
                {
                    // FileExist is left false when a base folder exists but the search finds
                    // nothing, and FullContent keeps whatever the caller passed.
                    FileExist = false;
                    FullContent = string.Empty;
                }
            }
            else
            {
                FileExist = true;
            }
            if (FileExist)
            {
                Helper.ClearReadOnlyFlags(Path);
                // Binary table, form, report, project, menu and class library files are not read
                // as text, so ContentInLines stays null for them.
                if (System.IO.Path.GetExtension(Path).ToLower() != ".dbf" && System.IO.Path.GetExtension(Path).ToLower() != ".dbc" && System.IO.Path.GetExtension(Path).ToLower() != ".pbl"
                    && System.IO.Path.GetExtension(Path).ToLower() != ".scx" && System.IO.Path.GetExtension(Path).ToLower() != ".frx" && System.IO.Path.GetExtension(Path).ToLower() != ".lbx"
                    && System.IO.Path.GetExtension(Path).ToLower() != ".pjx" && System.IO.Path.GetExtension(Path).ToLower() != ".mnx" && System.IO.Path.GetExtension(Path).ToLower() != ".vcx")
                {
                    // Content supplied by the caller takes priority; the file is read from disk
                    // only when none was given.
                    if (string.IsNullOrEmpty(FullContent))
                    {
                        FullContent = System.IO.File.ReadAllText(Path);
                    }

                    // Lines are split on NewLine, which is still the platform default here;
                    // LineCountInfo later picks the separator from the content itself.
                    if (FullContent != null)
                        ContentInLines = FullContent.Split(new[] { NewLine }, StringSplitOptions.None);
                }
            }
        }

        /// <summary>
        /// Get children
        /// </summary>
        public List<CommonFileStruct> Children { get; set; } = new List<CommonFileStruct>();
        /// <summary>
        /// Get file parent
        /// </summary>
        public CommonFileStruct Parent { get; set; }
        /// <summary>
        /// Check referenced status
        /// </summary>
        public bool ReferencesChecked { get; set; }
        /// <summary>
        /// Base folder
        /// </summary>
        public string BaseFolder { get; set; }
        /// <summary>
        /// Language type
        /// </summary>
        public string Language { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Check is methods referenced
        /// </summary>
        public bool IsReferenced { get; set; }
        /// <summary>
        /// Check mathods not referenced
        /// </summary>
        public bool IsNotReferenced { get; set; }
        /// <summary>
        /// Check is file encoded
        /// </summary>
        public bool IsEncoded { get; set; }
        /// <summary>
        /// Check is file analized 
        /// </summary>
        public bool IsAnalyzed { get; set; }
        /// <summary>
        /// Check is file were analized without exception
        /// </summary>
        public bool FailedToAnalyze { get; set; }
        public List<string> ControlTypes { get; set; } = new List<string>();
        public List<string> Tables = new List<string>();
        public bool FreeTable = true;
        /// <summary>
        /// Single line comment pattern
        /// </summary>
        public List<string> SingleCommentsPatterns { get; set; }
        /// <summary>
        /// Multi line comment pattern
        /// </summary>
        public List<string> MultiLineCommentsPatterns { get; set; }
        /// <summary>
        /// Is multiple line comments nested
        /// </summary>
        public bool NestedMultilineComments { get; set; }
        /// <summary>
        /// File name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Full file name with extension
        /// </summary>
        public string FullName { get
            {
                // The dot is added only when an extension exists, so a file without one gives just
                // Name.
                return Name + (string.IsNullOrEmpty(FileExtension.Name) ? "" : ("." + FileExtension.Name));
            }
            set
            {
                // The last dot splits name from extension, so "a.b.prg" gives name "a.b" and
                // extension "prg".
                int LastDotIndex = value.LastIndexOf('.');
                if (LastDotIndex < 0)
                {
                    Name = value;
                    // The extension type is kept from the previous FileExtension when one exists.
                    FileExtension = new Extension(string.Empty, (FileExtension != null ? FileExtension.Type : string.Empty), true);
                }
                else
                {
                    Name = value.Remove(LastDotIndex);
                    // A trailing dot as in "name." leaves an empty extension name, since Substring
                    // at the end returns an empty string.
                    FileExtension = new Extension(value.Length == LastDotIndex ? string.Empty : value.Substring(LastDotIndex + 1), (FileExtension != null ? FileExtension.Type : string.Empty), true);
                }
            }
        }
        /// <summary>
        /// Path to the file
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// Folder path, info about file, which include current file
        /// </summary>
        public string FolderPath { get; set; }
        // info about file
        /// <summary>
        /// Symbols size of file
        /// </summary>
        public int BytesSize { get; set; }
        /// <summary>
        /// File extension
        /// </summary>
        public Extension FileExtension { get; set; }
        /// <summary>
        /// File type
        /// </summary>
        public string FileType { get; set; }
        /// <summary>
        /// Content of file without any changes
        /// </summary>
        public string FullContent { get; set; }
        /// <summary>
        /// Check is file found in the search area on the disk
        /// </summary>
        public bool FileExist { get; set; }

        /// <summary>
        /// Length of file content
        /// </summary>
        public int ContentLength { get; set; }
        /// <summary>
        /// File content as array lines of code
        /// </summary>
        public string[] ContentInLines { get; set; }
        /// <summary>
        /// File content cleaned form the comments
        /// </summary>
        public string CleanContent { get; set; }
        /// <summary>
        /// File content cleaned from the comments as array lines of code
        /// </summary>
        public string[] CleanContentInLines { get; set; }
        /// <summary>
        /// File full physical size
        /// </summary>
        public int FullLoc { get; set; }
        /// <summary>
        /// File size of empty lines
        /// </summary>
        public int EmptyLinesLoc { get; set; }
        /// <summary>
        /// File comments size
        /// </summary>
        public int CommentsLoc { get; set; }
        /// <summary>
        /// File size of clean code lines
        /// </summary>
        public int CleanCodeLoc { get; set; }
        /// <summary>
        /// File size of line breakings
        /// </summary>
        public int BreakLineLoc { get; set; }
        /// <summary>
        /// File measured code lines
        /// </summary>
        public int MeasuredCodeLoc { get; set; }
        /// <summary>
        /// File "end line" symbol check
        /// </summary>
        public string NewLine { get; set; } = Environment.NewLine;

        /// <summary>
        /// Properties which helps with looting for comments
        /// </summary>
        private string startMultiComment = string.Empty;
        private string endMultiComment = string.Empty;
        private List<char> chrlist = new List<char>();
        private int startCommentIndex;
        private int multilineCommentLength;

        /// <summary>
        /// Static property to ensure extract or not base
        /// </summary>
        public static bool ExtractFiles { get; set; } = false;
        /// <summary>
        /// Static property fo store extract path
        /// </summary>
        public static string ExtractPath { get; set; } = string.Empty;
        /// <summary>
        /// Static property to catch amaunt of extracted files
        /// </summary>
        public static int NumberOfExtractFiles { get; set; } = 0;

        /// <summary>
        /// Extract info baout file memory size and file language, collect source code comments, empty lines size and standart line size, count lines
        /// </summary>
        public void LineCountInfo()
        {
            try
            {
                bool nestedMultilineComments = false;
                // A file already cleaned is not measured twice; clearing CleanContent forces a new
                // count.
                if (!string.IsNullOrEmpty(CleanContent))
                {
                    return;
                }
                // An unlisted language leaves both pattern lists unchanged, which may be null;
                // RemoveSingleLineComments then throws and the failure is logged.
                switch (Language)
                {
                    case "PowerBuilder":
                        MultiLineCommentsPatterns = new List<string>{"/*", "*/"};
                        SingleCommentsPatterns = new List<string>{"//"};
                        // Only PowerBuilder counts block comments by nesting depth instead of
                        // stopping at the first closing marker.
                        nestedMultilineComments = true;
                        break;
                    case "Delphi":
                        // Delphi has two block comment pairs; with more than two entries the start
                        // and end markers are chosen per match.
                        MultiLineCommentsPatterns = new List<string> {"(*", "*)","{","}"};
                        SingleCommentsPatterns = new List<string> { "//" };
                        break;
                    case "VisualBasic":
                        SingleCommentsPatterns = new List<string> { "'" };
                        break;
                    case "Cobol":
                        SingleCommentsPatterns = new List<string> { "*", "/" };
                        break;
                    case "Progress4GL":
                        MultiLineCommentsPatterns = new List<string> { "/*", "*/" };
                        SingleCommentsPatterns = new List<string> { "//" };
                        break;
                    case "VisualFoxPro":
                        SingleCommentsPatterns = new List<string> { "*", "&&","Note","*!*" };
                        break;
                    case "Informix4GL":
                        SingleCommentsPatterns = new List<string> { "#", "--" };
                        MultiLineCommentsPatterns = new List<string> { "{", "}" };
                        break;
                    case "C++":
                        MultiLineCommentsPatterns = new List<string> { "/*", "*/" };
                        SingleCommentsPatterns = new List<string> { "//" };
                        break;
                }
                // When files are being extracted, no counts are computed and the patterns set
                // above are the only effect.
                if (!ExtractFiles)
                {
                    FullLoc = ContentInLines.Length;
                    BytesSize = System.Text.Encoding.UTF8.GetByteCount(FullContent);
                    ContentLength = FullContent.Length;
                    // An estimate of one code line per 33 bytes, rounded up by the added one: 66
                    // bytes give 3.
                    MeasuredCodeLoc = System.Text.Encoding.UTF8.GetByteCount(FullContent) / 33 + 1;
                    // The file's own line end: "\r\n" when the content has it, else "\n".
                    NewLine = FullContent.Contains("\r\n") ? "\r\n" : "\n";
                    CleanContent = RemoveComments(FullContent, nestedMultilineComments, Language);
                    CleanContentInLines = CleanContent.Split(new[] { NewLine }, StringSplitOptions.None);
                    // Joined continuation lines are added back, since each of them was a physical
                    // code line in the source.
                    CleanCodeLoc = CleanContentInLines.Length + BreakLineLoc;
                    // Comment lines are whatever remains: with 100 lines, 10 empty and 70 code, 20
                    // count as comments.
                    CommentsLoc = FullLoc - EmptyLinesLoc - CleanCodeLoc;
                }
            }
            catch (Exception e)
            {
                // Any error marks the file as failed and is logged instead of stopping the whole
                // scan.
                FailedToAnalyze = true;
                CommonLog.WriteLog(this, e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Get index of the last folder separator in path
        /// </summary>
        /// <param name="path">Path</param>
        /// <returns>Index of the last slash or backslash, -1 if there is none</returns>
        private int GetLastFolderSlashIndex(string path)
        {
            return path.LastIndexOfAny(new[] { '\\', '/' });
        }

        /// <summary>
        /// Metthod to clean text from commentaries, ignore that commentaies, which was written inside " ", ' ' or inside of scrupulous bracket (for PowerBuilder)
        /// </summary>
        /// <param name="input">Content of file</param>
        /// <param name="nestedMultilineComments">Paramerter to set "nested multistring comment" ability (for PowerBuilder)</param>
        /// <param name="language">File language</param>
        /// <returns>File content clear of commentaries</returns>
        public string RemoveComments(string input, bool nestedMultilineComments, string language)
        {
            string output = input;
            // FullLoc is recounted here with the chosen NewLine, replacing the value set earlier.
            FullLoc = input.Split(new[] { NewLine }, StringSplitOptions.None).Length;
            output = RemoveEmptyLines(output);
            // Counted before comments are removed, so only lines that were blank in the source
            // count as empty.
            EmptyLinesLoc = FullLoc - output.Split(new[] { NewLine }, StringSplitOptions.None).Length;
            // Only these two languages join continued lines; the join must run before comment
            // removal so a comment does not swallow the next physical line.
            if (language == "PowerBuilder" || language == "VisualBasic")
            {
                output = RemoveLineBreak(output);
            }
            // Block comments are removed before line comments so a line comment marker inside a
            // block is not processed alone.
            if (MultiLineCommentsPatterns != null)
            {
                output = RemoveMultilineComments(output, nestedMultilineComments, language);
            }
            output = RemoveSingleLineComments(output, language);
            return output;
        }
        /// <summary>
        /// Method to clean text from empty lines
        /// </summary>
        /// <param name="input">Content of file</param>
        /// <returns></returns>
        public string RemoveEmptyLines(string input)
        {
            // Removes empty lines and lines made only of whitespace together with their line
            // break; TrimEnd also drops trailing blank space at the end of the content.
            string pattern = @"^\s*$[" + (NewLine == "\r\n" ? @"\r\n" : @"\n") + @"]*";
            return Regex.Replace(input, pattern, string.Empty, RegexOptions.Multiline).TrimEnd();
        }
        /// <summary>
        /// Method to clean text from line breakings
        /// </summary>
        /// <param name="input">Content of file</param>
        /// <returns></returns>
        public string RemoveLineBreak(string input)
        {
            string output = input;
            string pattern = @"";
            if (Language == "PowerBuilder")
            {
                // In PowerBuilder an ampersand followed by optional spaces ends a continued line.
                pattern = @"&\s*" + (NewLine == "\r\n" ? @"\r\n" : @"\n");
            }
            else if (Language == "VisualBasic")
            {
                // In Visual Basic a space or tab followed by an underscore before the line break
                // marks a continuation; the character class also accepts "|".
                pattern = @"[ |\t]_" + (NewLine == "\r\n" ? @"\r\n" : @"\n");
            }
            // Each continuation is replaced by a space, so the two parts become one line.
            output = Regex.Replace(output, pattern, " ", RegexOptions.Multiline);
            // The number of lines lost by joining: 100 lines, 5 empty, and 97 left after joining
            // give 100 - 97 - 5, which is -2.
            BreakLineLoc = FullLoc - output.Split(new[] { NewLine }, StringSplitOptions.None).Length - EmptyLinesLoc;
            return output;
        }

        /// <summary>
        /// Method to clean text from single line comments
        /// </summary>
        /// <param name="input">File content</param>
        /// <param name="language">File language</param>
        /// <returns></returns>
        public string RemoveSingleLineComments(string input, string language)
        {
            string output = input;
            // PowerBuilder checks each marker against string content; other languages take the
            // first raw occurrence of any marker.
            int StartCommentIndex = language != "PowerBuilder" ? IndexOfAnyStrings(output, 0, SingleCommentsPatterns.ToArray()) : FindFirst(output, SingleCommentsPatterns.ToArray(), 0);
            while (StartCommentIndex != -1)
            {
                int lastpos = output.IndexOf(NewLine, StartCommentIndex);
                // Text is removed up to the line break but not the break itself; a comment on the
                // last line is cut to the end.
                output = lastpos == -1 ? output.Remove(StartCommentIndex) : output.Remove(StartCommentIndex, lastpos - StartCommentIndex);
                // For PowerBuilder the search always starts over from the beginning, because text
                // before the cut may have changed.
                StartCommentIndex = language != "PowerBuilder" ? IndexOfAnyStrings(output, StartCommentIndex, SingleCommentsPatterns.ToArray()) : FindFirst(output, SingleCommentsPatterns.ToArray(), 0);
            }
            // Lines that held only a comment are now empty and are removed, so they are not
            // counted as code.
            output = RemoveEmptyLines(output);
            return output;
        }
        /// <summary>
        /// Method to clean text from multiline comments
        /// </summary>
        /// <param name="input">File content</param>
        /// <param name="nestedMultilineComments">Bool value if multiline comments were nested (for PowerBuilder)</param>
        /// <param name="language">File language</param>
        /// <returns>File content</returns>
        public string RemoveMultilineComments(string input, bool nestedMultilineComments, string language)
        {
            string output = input;
            List<string> startList = new List<string>();
            int endCommentIndex = 0;
            int numOfComments = MultiLineCommentsPatterns.Count;
            // Start markers are at even positions, each followed by its end marker.
            for (int i = 0; i < MultiLineCommentsPatterns.Count; i += 2)
            {
                startList.Add(MultiLineCommentsPatterns[i]);
            }
            foreach (string item in startList)
            {
                // chrlist only grows and is never cleared, so repeated calls add duplicate first
                // characters.
                chrlist.Add(item[0]);
            }
            // With several pairs, the matched start marker chooses the end marker through
            // CheckMulticommentArray.
            if (numOfComments > 2)
            {
                startCommentIndex = FindFirst(output, startList.ToArray(), 0);
            }
            else
            {
                startMultiComment = MultiLineCommentsPatterns.FirstOrDefault();
                endMultiComment = MultiLineCommentsPatterns.LastOrDefault();
                multilineCommentLength = startMultiComment.Length;
                startCommentIndex =  language == "VisualBasic" ? output.IndexOf(startMultiComment) : FindFirst(output, new string[] { startMultiComment }, 0);
            }
            if (startCommentIndex == -1)
            {
                return output;
            }
            string line = GetLine(output, startCommentIndex);
            // A start marker that follows a line comment marker is skipped: either the trimmed
            // line begins with one, or the marker joins the character before it.
            while (startCommentIndex != -1 && ( (SingleCommentsPatterns != null && SingleCommentsPatterns.Contains(line.TrimStart().Substring(0,2))) || (startCommentIndex > 0 && SingleCommentsPatterns != null && (SingleCommentsPatterns.Contains(output.Substring(startCommentIndex - 1, 2)))))) 
            {
                startCommentIndex = language == "VisualBasic" ? output.IndexOf(startMultiComment, startCommentIndex) : FindFirst(output, startList.ToArray(), startCommentIndex);
                if (startCommentIndex == -1)
                {
                    break;
                }
                line = GetLine(output, startCommentIndex);
            }
            while (startCommentIndex != -1)
            {
                int to = 1;
                int from = 0;
                int nextpos = startCommentIndex;
                if (nestedMultilineComments)
                {
                    #region nested multistring comment check

                    // Depth tracking: each start adds to "to" and each end adds to "from"; the
                    // loop ends when they match at the outermost closing marker.
                    while (to != from)
                    {
                        nextpos = IndexOfAnyStrings(output, nextpos + multilineCommentLength, new string[] { startMultiComment, endMultiComment });
                        if (nextpos == -1)
                        {
                            // An unclosed nested comment leaves the rest of the content unchanged.
                            return output;
                        }
                        if (output.Substring(nextpos, multilineCommentLength) == startMultiComment)
                        {
                            to += 1;
                        }
                        else
                        {
                            from += 1;
                            endCommentIndex = nextpos;
                        }
                    }
                    #endregion
                }
                else
                {
                    endCommentIndex = output.IndexOf(endMultiComment, startCommentIndex);
                    if (endCommentIndex == -1)
                    {
                        // An unclosed comment runs to the end of the content, which lowers the
                        // line count.
                        endCommentIndex = output.Length; // if it bad comment at all the LOC shold ge less
                    }
                }
                if (endCommentIndex == output.Length)
                {
                    // No end marker exists here, so only the text up to the end is removed.
                    output = output.Remove(startCommentIndex, endCommentIndex - startCommentIndex); // if it bad comment at all the LOC shold ge less
                }
                else
                {
                    output = output.Remove(startCommentIndex, endCommentIndex - startCommentIndex + multilineCommentLength);
                }
                // The search restarts at the removed spot, so a comment that directly follows is
                // found: FindFirst steps past the given position by the marker length, or by one
                // character when there are several marker pairs.
                startCommentIndex = language == "VisualBasic" ? output.IndexOf(startMultiComment, startCommentIndex) : FindFirst(output, startList.ToArray(), startCommentIndex - (numOfComments > 2 ? 1 : multilineCommentLength));
                if (startCommentIndex != -1)
                {
                    line = GetLine(output, startCommentIndex);
                    while (SingleCommentsPatterns != null && (SingleCommentsPatterns.Contains(line.TrimStart().Substring(0, 2))
                        || (startCommentIndex > 0 && (SingleCommentsPatterns != null && SingleCommentsPatterns.Contains(output.Substring(startCommentIndex - 1, 2))))))
                    {
                        startCommentIndex = language == "VisualBasic" ? output.IndexOf(startMultiComment, startCommentIndex) : FindFirst(output, startList.ToArray(), startCommentIndex);
                        if (startCommentIndex == -1)
                        {
                            break;
                        }
                        line = GetLine(output, startCommentIndex);
                    }
                }
            }
            return output;
        }
        /// <summary>
        /// Check if starter symbol equal to multiline comment starter symbol
        /// </summary>
        /// <param name="content">File content</param>
        /// <param name="startList">Multiline comment starter symbol</param>
        /// <param name="position">Pointer to read position</param>
        /// <returns>Integer value, pointing to the symbol position in file which starts comment</returns>
        private int CheckMulticommentArray(string content, string[] startList,  int position = 0)
        {
            bool found = false;
            int startPosition = position == 0 ? -1 : position;
            do
            {
                if (content.Length == startPosition)
                {
                    return -1;
                }
                // The character at the start position is tested only when it is zero; each later
                // search starts past the last hit, so a hit that starts no comment is not found
                // again.
                startPosition = content.IndexOfAny(chrlist.ToArray(), startPosition + 1);
                if (startPosition == -1)
                {
                    return startPosition;
                }
                foreach (string item in startList)
                {
                    if (content.Substring(startPosition).StartsWith(item))
                    {
                        // The matched start marker also selects the end marker and its length,
                        // which the caller reads from these fields.
                        startMultiComment = startList.Where(v => v == content.Substring(startPosition, v.Length)).FirstOrDefault();
                        multilineCommentLength = startMultiComment.Length;
                        // The end marker is the entry directly after the matched start marker.
                        endMultiComment = MultiLineCommentsPatterns[MultiLineCommentsPatterns.FindIndex((it) => it == startMultiComment) + 1];
                        found = true;
                        break;
                    }
                }

            } while (found == false);
            return startPosition;
        }
        /// <summary>
        /// Get one line from multiple strings content
        /// </summary>
        /// <param name="input">File content</param>
        /// <param name="position">Pointer ta position of line need to be returned</param>
        /// <returns>String of symbols from current file content separated from another in lines by "end line" symbol</returns>
        public string GetLine(string input, int position)
        {
            string output = input;
            // The returned line includes its trailing NewLine when one follows.
            int firstpos = position == 0 ? 0 : output.Substring(0, position).LastIndexOf(NewLine);
            if (firstpos == -1 || position == 0)
            {
                firstpos = 0;
            }
            else
            {
                firstpos += NewLine.Length;
            }
            int lastpos = output.IndexOf(NewLine, firstpos);
            output = lastpos != -1 ? output.Substring(firstpos, lastpos - firstpos + NewLine.Length) : output.Substring(firstpos);
            return output;
        }
        /// <summary>
        /// Chek if some commentary was written inside string or scrupulus creates
        /// </summary>
        /// <param name="line">Full line</param>
        /// <param name="symb">Checked symbol</param>
        /// <param name="position">Symbol position</param>
        /// <returns>True if commentary symbol was written inside string</returns>
        public bool CheckStringContent(string line, string symb, int position)
        {
            if (SingleCommentsPatterns.Contains(symb))
            {
                // A line comment marker at the start of a line, or after whitespace only, is
                // always a real comment.
                if (position == 0 || line.Substring(0, position).Trim() == "")
                {
                    return false;
                }
            }
            if (line.Contains('\'') || line.Contains('"'))
            {
                // Only one quote kind is used per line; single quote wins when both occur.
                char splitter = line.Contains('\'') ? '\'' : '"';
                char trans;
                List<string> StringParts = new List<string>();
                if (Language == "PowerBuilder")
                {
                    trans = '~';
                    StringParts = line.Split(splitter).ToList(); 
                }
                else if (Language == "Delphi")
                {
                    string workString = line;
                    trans = '\'';
                    // In Delphi a doubled quote inside a string is an escaped quote, so parts are
                    // cut by hand instead of split.
                    int Part = workString.IndexOf('\'') + 1;
                    if (position < Part)
                    {
                        return false;
                    }
                    while (Part != 0)
                    {
                        StringParts.Add(workString.Substring(0, Part));
                        workString = workString.Remove(0, Part);
                        Part = workString.IndexOf('\'');
                        if (StringParts.Count() % 2 == 0 && Part == 0)
                        {
                            Part = workString.IndexOf('\'', 1);
                            if (Part == -1)
                            {
                                StringParts.Add(workString);
                                break;
                            }
                            Part += 1;
                        }
                        else
                        {
                            if (Part == -1)
                            {
                                StringParts.Add(workString);
                                break;
                            }
                            while (workString.Substring(Part, 2) == "''")
                            {
                                Part += 2;
                                Part = workString.IndexOf('\'', Part);
                            }
                        }
                    }
                }
                else
                {
                    trans = '~';
                    StringParts = line.Split(splitter).ToList();
                }
                // After splitting on quotes, even indexes are outside strings and odd ones are
                // inside.
                for (int i = 0; i < StringParts.Count(); i++)
                {
                    if (Language == "PowerBuilder")
                    {
                        int J = i;
                        // In PowerBuilder a tilde before a quote escapes it, so the parts are
                        // joined back; a double tilde is a literal tilde and ends the joining.
                        while (StringParts[J].Length > 0 && StringParts[J][StringParts[J].Length - 1] == trans)
                        {
                            if (StringParts[J].Length > 1 && StringParts[J][StringParts[J].Length - 2] == trans)
                            {
                                break;
                            }
                            StringParts[i] += splitter + StringParts[i + 1];
                            StringParts.RemoveAt(i + 1);
                            if (i + 1 < StringParts.Count() && StringParts[i + 1][StringParts[i + 1].Length - 1] == trans)
                            {
                                J = i + 1;
                            }
                        }
                    }
                    if (i % 2 == 0 && SingleCommentsPatterns != null && StringParts[i].Contains(SingleCommentsPatterns.FirstOrDefault()))
                    {
                        string OpenPart = string.Empty;
                        for (int j = 0; j <= i; j++)
                        {
                            OpenPart += StringParts[j] + splitter;
                        }
                        int commentaryPos = OpenPart.IndexOf(SingleCommentsPatterns.FirstOrDefault());
                        // A line comment that starts before the symbol hides it; a match at the
                        // same position means the symbol is the comment itself.
                        if (commentaryPos < position)
                        {
                            return true;
                        }
                        else if (commentaryPos == position)
                        {
                            return false;
                        }
                    }
                    // The symbol lies inside a string literal and is not a comment.
                    if (i % 2 != 0 && StringParts[i].Contains(symb))
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (SingleCommentsPatterns != null && line.Contains(SingleCommentsPatterns.FirstOrDefault()))
                {
                    if (IndexOfAnyStrings(line, 0, SingleCommentsPatterns.ToArray()) < position)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Method to find first symbol appearence after possition
        /// </summary>
        /// <param name="content">Full file content</param>
        /// <param name="symbols">Some array of symbols to check</param>
        /// <param name="startPos">Current position from file start</param>
        /// <returns></returns>
        public int FindFirst(string content, string[] symbols, int startPos = 0)
        {
            string LineForCheck = "";
            int nextpos = startPos;
            int PosInStr = 0;
            string currentSymbol = string.Empty;
            do
            {
                if (symbols.Length >= 2)
                {
                    nextpos = CheckMulticommentArray(content, symbols, nextpos);
                    currentSymbol = startMultiComment;
                }
                else
                {
                    currentSymbol = symbols.FirstOrDefault();
                    if (nextpos == 0)
                    {
                        // Zero means a fresh search, so a match at index 0 is not skipped.
                        nextpos = content.IndexOf(currentSymbol);
                    }
                    else
                    {
                        // From a later position the current match is stepped over by the marker
                        // length.
                        nextpos = content.Length >= nextpos + currentSymbol.Length ? content.IndexOf(currentSymbol, nextpos + currentSymbol.Length) : -1;
                    }
                }
                if (nextpos == -1)
                {
                    return nextpos;
                }
                // Start of the line that holds the match, used to get the column of the marker.
                int newLinepos = nextpos == 0 ? 0 : content.Substring(0, nextpos).LastIndexOf(NewLine) + NewLine.Length;
                if (newLinepos == 1)
                {
                    newLinepos = 0;
                }
                LineForCheck = GetLine(content, nextpos);
                PosInStr = nextpos - newLinepos;
                if (MultiLineCommentsPatterns != null && MultiLineCommentsPatterns.Contains(currentSymbol))
                {
                    // A block start at the beginning of a line, or after whitespace only, is
                    // accepted without checking for strings.
                    if (PosInStr == 0 || LineForCheck.Substring(0, PosInStr).Trim() == "")
                    {
                        return nextpos;
                    }
                }
            } while (CheckStringContent(LineForCheck, currentSymbol, PosInStr));
            return nextpos;
        }
        /// <summary>
        /// Return first symbol from input array in string, starting from position
        /// </summary>
        /// <param name="s">String</param>
        /// <param name="pos">Starter position</param>
        /// <param name="targets">Array of symbols to check</param>
        /// <returns></returns>
        public int IndexOfAnyStrings(string s,int pos = 0,params string[] targets)
        {
            // Gives the smallest index among all targets, or -1 when none occurs.
            return targets.Select(t => s.IndexOf(t, pos))
                              .Where(p => p >= 0)
                              .DefaultIfEmpty(-1)
                              .Min();
        }
    }
}
