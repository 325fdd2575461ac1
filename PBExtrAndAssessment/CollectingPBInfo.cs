/*
 * Reads the workspace, target and library files of PB projects into one shared object list
 * (AllFiles) and gathers what the reports need from them. CollectProjectGroupsInfo reads a
 * workspace's target list and links each target to it, and AnalyzeGroups reads each target's
 * library list into fileNames before the base class takes over. AnalyzeProjects calls ReadPbl,
 * which splits a binary library into object entries through ReadChunks, rebuilds each object's
 * source text and can export it to disk. AnalyzeFiles then collects control types, DLL names and
 * embedded SQL, and clears IsReferenced on objects nothing else names. The newLine, bgnLine and
 * endLine fields are shared: GetLine sets the line bounds from newLine, and CollectEmbeddedSQL
 * reads bgnLine right after calling it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonFunctionality;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace PBExtrAndAssessment
{
    /// <summary>
    /// Collector for PB sources that fills the inherited AllFiles list and keeps each object's
    /// objectPBW, objectPBT and objectPBL names, which later set its export folder.
    /// </summary>
    public class CollectingPBInfo : CollectingBaseInfo<PBFile>
    {
        /// <summary>
        /// Start index of the line that GetLine returned last; CollectEmbeddedSQL reads it right
        /// after GetLine to cut out a whole declaration line, so GetLine must run first.
        /// </summary>
        int bgnLine;
        int endLine;
        /// <summary>
        /// Every type name found by CollectTypes; entries from later calls are appended, and the
        /// list is made distinct at the end of each call.
        /// </summary>
        public List<string> AllControlTypes { get; set; } = new List<string>();
        /// <summary>
        /// Working subset of AllFiles, reassigned by ReadPbl when exporting and by AnalyzeFiles
        /// when analysing.
        /// </summary>
        List<PBFile> pbFiles = new List<PBFile>();
        /// <summary>
        /// Line break used by GetLine; it starts as the platform value and is reset to "\r\n" or
        /// "\n" from the content being read.
        /// </summary>
        string newLine = Environment.NewLine;

        public CollectingPBInfo(List<string> inputFilesAndFolders) : base(inputFilesAndFolders)
        {
            // Extension table that other methods use to look up an extension by its lowercase
            // name; a lookup of an extension that is not listed gives null.
            KnownExtensionsInfo.Extensions = new List<Extension>
            {
                new Extension("pbw", "Workspace"),
                new Extension("pbt", "Project Group"),
                new Extension("pbl", "Project"),
                new Extension("sra", "Common", true),
                new Extension("srw", "Common", true),
                new Extension("sru", "Common", true),
                new Extension("srm", "Common", true),
                new Extension("srs", "Common", true),
                new Extension("srf", "Common", true),
                new Extension("srd", "Common", true),
                new Extension("srp", "Common", true),
                new Extension("srq", "Common", true),
                new Extension("srj", "Common"),
                new Extension("srx", "Common"),
            };
            // Wildcard patterns joined by semicolons, kept separately from the table above.
            KnownExtensionsInfo.SupportedExtensions = "*.pbw;*.pbt;*.pbl;*.sra;*.srj;*.srx;*.sru;*.srm;*.srs;*.srf;*.srd;*.srp";
            // The reporter gets this collector so it can read the collected state.
            Report = new PBReporter<PBFile>(this);
        }

        /// <summary>
        ///  Reads file
        /// </summary>
        private string ReadFile(string path)
        {
            string content;
            // The reader is closed by the using block before the text is returned.
            using (StreamReader stream = new StreamReader(path))
            {
                content = stream.ReadToEnd();
            }
            return content;
        }

        /// <summary>
        ///  Editing path
        /// </summary>
        private string SyncPath(string root, string filePath)
        {
            // Removes one trailing backslash so the join below does not give a doubled separator.
            root = root[root.Length - 1] == '\\' ? root.Remove(root.Length - 1, 1) : root;

            var projPath = filePath;

            // Each leading ".." segment drops one folder from the root. Example: root "C:\ws\app\"
            // and "..\lib\a.pbl" give root "C:\ws" and "lib\a.pbl", so the result is
            // "C:\ws\lib\a.pbl". Only backslash separators are handled.
            while (projPath.IndexOf("..") == 0)
            {
                projPath = projPath.Remove(0, projPath.IndexOf(@"\") + 1);
                root = root.Substring(0, root.LastIndexOf('\\'));
            }

            return root + @"\" + projPath;
        }

        /// <summary>
        ///  For pbt & pbw files
        /// </summary>
        public override void CollectProjectGroupsInfo(PBFile file = null)
        {
            try
            {
                // A null file means there is nothing to read, so the method ends quietly.
                if (file == null) return;

                var content = ReadFile(file.Path);
                // The line-break style is detected so that the next step can remove every break,
                // which joins target entries that span several lines.
                newLine = content.Contains("\r\n") ? "\r\n" : "\n";

                content = content.Replace(newLine, "");

                // Keeps the text after the "@begin targets" marker, which is 14 characters long,
                // and the next line cuts it at "@end;". Doubled backslashes are then collapsed to
                // single ones.
                content = content.Substring(content.ToLower().IndexOf("@begin targets") + 14);
                content = content.Substring(0, content.ToLower().IndexOf("@end;")).Replace(@"\\", @"\");
                // Each target entry ends with a quote and a semicolon, so splitting on that pair
                // gives one piece per target; empty pieces are dropped.
                string[] arrayFileName = content.Split(new String[] { "\";" }, StringSplitOptions.None).Where(x => !string.IsNullOrEmpty(x)).ToArray();

                for (int i = 0; i < arrayFileName.Length; i++)
                {
                    // Drops everything up to and including the first quote. Example: the piece
                    // "app\app.pbt becomes app\app.pbt, which is then resolved against the
                    // workspace's folder.
                    arrayFileName[i] = arrayFileName[i].Remove(0, arrayFileName[i].IndexOf('"') + 1);
                    PBFile fileNew = new PBFile(new FoundFile(SyncPath(Path.GetDirectoryName(file.Path), arrayFileName[i]), null), null, null);
                    fileNew.objectPBW = file.Name;
                    // Replaces the extension with the table entry of the same lowercase name, or
                    // with null when it is not listed.
                    fileNew.FileExtension = KnownExtensionsInfo.Extensions.Where(c => c.Name == fileNew.FileExtension.Name.ToLower()).FirstOrDefault();

                    // Paths are compared case-insensitively. A target that is already known is
                    // reused rather than added again, so a target shared by two workspaces stays
                    // one object and its Parent is the workspace read last.
                    var findFiles = AllFiles.Where(f => f.Path.ToLower() == fileNew.Path.ToLower()).FirstOrDefault();
                    if (findFiles == null)
                    {
                        AllFiles.Add(fileNew);
                    }
                    else
                    {
                        fileNew = findFiles;
                    }

                    file.Children.Add(fileNew);
                    fileNew.Parent = file;
                    // Only targets that exist on disk get their library list read; a missing one
                    // is kept in the tree and flagged with FileExist false.
                    if (File.Exists(fileNew.Path))
                    {
                        AnalyzeGroups(fileNew);
                    }
                    else
                    {
                        fileNew.FileExist = false;
                    }
                }
                // DoEvents keeps the window responsive between workspaces. If an exception occurs,
                // it is logged, IsAnalyzed stays false and the remaining targets are not
                // processed.
                file.IsAnalyzed = true;
                Application.DoEvents();
            }
            catch (Exception e)
            {
                CommonLog.WriteLog(this, e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// For pbt projects
        /// </summary>
        public override void AnalyzeGroups(PBFile file)
        {

            try
            {
                var content = ReadFile(file.Path);
                // fileNames is rebuilt for each target before the base implementation runs.
                fileNames = new List<string>();

                // Takes the text after `liblist "` (9 characters), and the next line cuts it at
                // the first `";`. Example: LibList "app.pbl;..\\lib\\s.pbl"; gives
                // app.pbl;..\lib\s.pbl.
                content = content.Substring(content.ToLower().IndexOf("liblist \"") + 9);                
                content = content.Substring(0, content.ToLower().IndexOf("\";")).Replace(@"\\", @"\");

                // Only .pbl entries are kept. An entry without a drive prefix such as "C:\" is
                // treated as relative to the target's folder; any other entry is used as written.
                foreach (var item in content.Split(';'))
                    if (Path.GetExtension(item).ToLower() == ".pbl")
                        if (!item.Contains(@":\"))
                            fileNames.Add(SyncPath(Path.GetDirectoryName(file.Path), item));
                        else
                            fileNames.Add(item);
            }
            catch (Exception e)
            {
                CommonLog.WriteLog(this, e.Message, e.StackTrace);
            }
            // The base call is outside the try block, so it also runs when parsing failed, using
            // whatever fileNames held at that point.
            base.AnalyzeGroups(file);
            file.IsAnalyzed = true;
        }

        /// <summary>
        /// is similar to the main method
        /// </summary>
        public override void AnalyzeProjects(PBFile projectFile, string path = null, bool encoded = false, string fullContent = "")
        {
            try
            {
                // A library is read first, so its objects are in AllFiles before they are selected
                // below.
                if (projectFile.FileExtension.Name.ToLower() == "pbl")
                    ReadPbl(projectFile);
                // Selects objects whose extension starts with "sr", that belong to this library
                // and that are not analysed yet.
                var objectsFiles = AllFiles.Where(t => (t.FileExtension.Name.StartsWith("sr"))).Where(s => !s.IsAnalyzed && s.objectPBL == projectFile.Name).ToList();

                for (int i = 0; i < objectsFiles.Count(); i++)
                {
                    // When another entry with the same path (compared case-insensitively) is
                    // already analysed, this one is only marked as analysed, so each source is
                    // analysed once.
                    if ((AllFiles.Where(w => w.Path.ToLower() == objectsFiles[i].Path.ToLower()).Where(s => s.IsAnalyzed).Count()) == 0)
                    {
                        base.AnalyzeProjects(projectFile, objectsFiles[i].Path, false);
                    }
                    else
                    {
                        objectsFiles[i].IsAnalyzed = true;
                    }
                    objectsFiles[i].FileExist = true;
                }
            }
            catch (Exception e)
            {
                CommonLog.WriteLog(this, e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// disassembles the binary file
        /// </summary>
        public void ReadPbl(PBFile file)
        {
            try
            {
                if (File.Exists(file.Path))
                {
                    byte[] chunk;
                    byte[] array;
                    int beginPosition;

                    bool isUnicode = false;

                    // The whole library is loaded into memory, and every offset below indexes this
                    // array.
                    FileStream fs = new FileStream(file.Path, FileMode.Open, FileAccess.Read);
                    fs.Seek(0, SeekOrigin.Begin);
                    array = new byte[fs.Length];
                    fs.Read(array, 0, array.Length);
                    fs.Close();
                    fs.Dispose();

                    // The four bytes at offset 512 decide the layout: "FRE*" there selects the
                    // 512-byte header, and anything else selects the 1024-byte layout with Unicode
                    // text.
                    beginPosition = 512;
                    chunk = new byte[4];
                    Array.Copy(array, beginPosition, chunk, 0, chunk.Length);
                    beginPosition += chunk.Length;

                    // The header itself is read from the start of the file; the probe above only
                    // chooses its size.
                    beginPosition = 0;
                    if (Encoding.Default.GetString(chunk) != "FRE*")
                    {
                        isUnicode = true;
                        chunk = new byte[1024];
                        Array.Copy(array, beginPosition, chunk, 0, chunk.Length);
                        beginPosition += chunk.Length;
                        // Header fields are read at fixed offsets; time values are seconds added
                        // to the Unix epoch.
                        var unicodeId = Encoding.Default.GetString(chunk.Take(4).ToArray()).Replace("\0", "");
                        var unicodeName = Encoding.Default.GetString(chunk.Skip(4).Take(28).ToArray()).Replace("\0", "");
                        var unicodeComment = Encoding.Default.GetString(chunk.Skip(32).Take(8).ToArray()).Replace("\0", "");
                        var unicodeTime = new DateTime(1970, 1, 1, 0, 0, 0, 0)
                            .AddSeconds(BitConverter.ToInt32(chunk.Skip(40).Take(4).ToArray(), 0));
                        var unicodeReserved = Encoding.Default.GetString(chunk.Skip(46).Take(512).ToArray()).Replace("\0", "");
                        var unicodeObjects = BitConverter.ToInt32(chunk.Skip(558).Take(4).ToArray(), 0);
                        var unicodeIncrementing = BitConverter.ToInt32(chunk.Skip(562).Take(4).ToArray(), 0);
                    }
                    else
                    {
                        isUnicode = false;
                        chunk = new byte[512];
                        Array.Copy(array, beginPosition, chunk, 0, chunk.Length);
                        beginPosition += chunk.Length;

                        var nonUnicodeId = Encoding.Default.GetString(chunk.Take(4).ToArray()).Replace("\0", "");
                        var nonUnicodeName = Encoding.Default.GetString(chunk.Skip(4).Take(18).ToArray()).Replace("\0", "");
                        var nonUnicodeComment = Encoding.Default.GetString(chunk.Skip(18).Take(4).ToArray()).Replace("\0", "");
                        var nonUnicodeTime = new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(
                            BitConverter.ToInt32(chunk.Skip(22).Take(4).ToArray(), 0));
                        var nonUnicodeReserved = Encoding.UTF7.GetString(chunk.Skip(26).Take(258).ToArray()).Replace("\0", "");
                        var nonUnicodeObjects = BitConverter.ToInt32(chunk.Skip(284).Take(4).ToArray(), 0);
                        var nonUnicodeIncrementing = BitConverter.ToInt32(chunk.Skip(288).Take(4).ToArray(), 0);
                    }


                    // One more 512-byte block follows the header, so scanning starts at offset
                    // 1536 in the Unicode layout and at 1024 otherwise.
                    chunk = new byte[512];
                    Array.Copy(array, beginPosition, chunk, 0, chunk.Length);
                    beginPosition += chunk.Length;

                    var ceiling0id = Encoding.Default.GetString(chunk.Skip(0).Take(4).ToArray()).Replace("\0", "");
                    var ceiling0next = BitConverter.ToInt32(chunk.Skip(4).Take(4).ToArray(), 0);
                    var ceiling0used = chunk.Skip(8).Take(504).ToArray();

                    // workspace objects
                    do
                    {
                        // Each candidate is read as a 3072-byte block. When it starts with "NOD*",
                        // the bytes from offset 32 on go to ReadChunks and the whole block is
                        // skipped; otherwise the scan moves on by 512 bytes.
                        chunk = new byte[3072];
                        Array.Copy(array, beginPosition, chunk, 0, chunk.Length);

                        var ceilingId = Encoding.Default.GetString(chunk.Take(4).ToArray()).Replace("\0", ""); // NOD*
                        if (ceilingId == "NOD*")
                        {
                            var ceilingIdNext = Encoding.Default.GetString(chunk.Skip(0).Take(4).ToArray()).Replace("\0", "");
                            var ceilingIdUsed = Encoding.Default.GetString(chunk).Replace("\0", "");

                            int nextBlock = BitConverter.ToInt32(chunk.Skip(4).Take(4).ToArray(), 0);

                            var nodNext = BitConverter.ToInt32(chunk.Skip(8).Take(4).ToArray(), 0);
                            var nodEntries = BitConverter.ToInt32(chunk.Skip(12).Take(4).ToArray(), 0);

                            var nodHardCapacity = BitConverter.ToInt16(chunk.Skip(16).Take(2).ToArray(), 0);
                            var nodAllocated = BitConverter.ToInt16(chunk.Skip(18).Take(2).ToArray(), 0);

                            var ceilingReserved = BitConverter.ToInt16(chunk.Skip(20).Take(2).ToArray(), 0);
                            var ceilingNodes = BitConverter.ToInt16(chunk.Skip(22).Take(2).ToArray(), 0);

                            ReadChunks(chunk.Skip(32).ToArray(), isUnicode);

                            beginPosition += chunk.Length;
                        }
                        else
                        {
                            beginPosition += 512;
                        }
                    } while (beginPosition <= array.Length - chunk.Length);

                    // Each object found by ReadChunks is rebuilt by following its chain of
                    // 512-byte data blocks: bytes 4..7 hold the next block offset (0 ends the
                    // chain), bytes 8..9 hold the payload length, and the payload starts at byte
                    // 10.
                    for (int i = 0; i < AllFiles.Count; i++)
                    {
                        // Skips entries that already have text, such as objects from libraries
                        // read earlier, and entries whose extension does not start with "sr".
                        if (!string.IsNullOrEmpty(AllFiles[i].FullContent) || !AllFiles[i].FileExtension.Name.StartsWith("sr"))
                            continue;

                        var nextObject = 0;

                        do
                        {
                            // The first block of the chain is at the entry's objectOffset; each
                            // later block is at the offset stored in the block before it.
                            beginPosition = nextObject == 0 ? AllFiles[i].objectOffset : nextObject;

                            chunk = new byte[512];
                            Array.Copy(array, beginPosition, chunk, 0, chunk.Length);

                            nextObject = BitConverter.ToInt32(chunk.Skip(4).Take(4).ToArray(), 0);

                            var chunkCount = BitConverter.ToInt16(chunk.Skip(8).Take(2).ToArray(), 0);

                            // Unicode text is decoded as UTF-16, so each character takes two of
                            // the chunkCount bytes.
                            if (isUnicode)
                            {

                                AllFiles[i].FullContent += Encoding.Unicode.GetString(
                                    chunk.Skip(10).Take(chunkCount).
                                    ToArray());
                            }
                            else
                            {
                                AllFiles[i].FullContent += Encoding.Default.GetString(
                                    chunk.Skip(10).Take(chunkCount).
                                    ToArray());
                            }
                        } while (nextObject != 0);

                        // Checks the rebuilt text against the entry's size: 2000 bytes must give
                        // 1000 characters in the Unicode layout, and exactly 2000 otherwise. An
                        // entry that does not match is removed, and i is decremented so the next
                        // entry is not skipped.
                        if ((AllFiles[i].objectSize / 2 != AllFiles[i].FullContent.Length && isUnicode)
                            || (AllFiles[i].objectSize != AllFiles[i].FullContent.Length && !isUnicode))
                        {
                            AllFiles.Remove(AllFiles[i]);
                            i--;
                            continue;
                        }

                        AllFiles[i].FullContent = AllFiles[i].FullContent.Replace("\0", "");
                        // The path becomes the library path followed by the object name, as if the
                        // library were a folder.
                        AllFiles[i].Path = file.Path + @"\" + AllFiles[i].FullName;
                        AllFiles[i].FileExtension = new Extension(null, AllFiles[i].FullName.Substring(AllFiles[i].FullName.LastIndexOf(".") + 1), true);

                        // Add header for path and comments
                        if (AllFiles[i].FullContent.Length >= AllFiles[i].objectCommLength)
                        {
                            var tmpComments = string.Empty;
                            if (AllFiles[i].objectCommLength > 0)
                            {
                                tmpComments = AllFiles[i].FullContent.Remove(AllFiles[i].objectCommLength);
                                tmpComments = tmpComments.Replace("\r", "").Replace("\n", "");
                            }
                            AllFiles[i].FullContent = AllFiles[i].FullContent.Substring(AllFiles[i].objectCommLength);
                            AllFiles[i].FullContent = "$PBExportHeader$" + AllFiles[i].FullName + "\r\n" +
                                "$PBExportComments$" + tmpComments + "\r\n" + AllFiles[i].FullContent;
                        }

                        AllFiles[i].Parent = file;
                        AllFiles[i].objectPBL = file.Name;

                        // The placeholders "Targets" and "Workspaces" stand in for missing
                        // parents, and the export path below tests for exactly these values.
                        if (file.Parent == null)
                        {
                            AllFiles[i].objectPBT = "Targets";
                            AllFiles[i].objectPBW = "Workspaces";
                        }
                        else
                        {
                            AllFiles[i].objectPBT = file.Parent.Name;
                            if (file.Parent.Parent == null)
                            {
                                AllFiles[i].objectPBW = "Workspaces";
                            }
                            else
                            {
                                AllFiles[i].objectPBW = file.Parent.Parent.Name;
                            }
                        }

                        // Splits on the file's own NewLine value, not on the newLine field.
                        AllFiles[i].ContentInLines = AllFiles[i].FullContent.Split(new string[] { AllFiles[i].NewLine }, StringSplitOptions.None);
                    }

                    if (CommonFileStruct.ExtractFiles)
                    {
                        // Only the objects of this library are written.
                        pbFiles = AllFiles.Where(t => (t.objectPBL == file.Name)).ToList();
                        foreach (PBFile projFileObject in pbFiles)
                        {
                            // Example with ExtractPath "C:\out", library "l" and target "t": with
                            // no workspace the folder is "C:\out\PBT\t\l", with no target either
                            // it is "C:\out\PBL\l", and with workspace "w" it is
                            // "C:\out\PBW\w\t\l".
                            string path = CommonFileStruct.ExtractPath +
                                (projFileObject.objectPBW == "Workspaces"
                                    ? (projFileObject.objectPBT == "Targets"
                                        ? @"\PBL\" + projFileObject.objectPBL
                                        : @"\PBT\" + projFileObject.objectPBT + @"\" + projFileObject.objectPBL)
                                    : @"\PBW\" + projFileObject.objectPBW + @"\" + projFileObject.objectPBT + @"\" + projFileObject.objectPBL);

                            if (!(Directory.Exists(path))
                                || String.IsNullOrEmpty(CommonFileStruct.ExtractPath))
                            {
                                try
                                {
                                    Directory.CreateDirectory(path);
                                    // The second call turns ExtractPath into a full path. If a
                                    // folder cannot be created, a message box is shown and the
                                    // return ends the whole export for this library.
                                    CommonFileStruct.ExtractPath = Directory.CreateDirectory(CommonFileStruct.ExtractPath).FullName;
                                }
                                catch (Exception e)
                                {
                                    System.Windows.Forms.MessageBox.Show("Failed to create result folder:"
                                        + "\r\n" + e.Message);
                                    return;
                                }
                            }
                            string targetFile = path + @"\" + projFileObject.FullName;
                            // Object names come from the library's bytes, so a name whose resolved
                            // path leaves the export folder is logged and that object is not
                            // written.
                            if (!IsInsideFolder(path, targetFile))
                            {
                                CommonLog.WriteLog(this, "Object name resolves outside of the export folder: " + projFileObject.FullName, "");
                                continue;
                            }
                            // An existing file is overwritten. After writing, Path and FolderPath
                            // point at the exported copy.
                            using (StreamWriter sw = new StreamWriter(targetFile, false))
                            {
                                sw.Write(projFileObject.FullContent);
                                projFileObject.FileExist = true;
                                projFileObject.FolderPath = path;
                                projFileObject.Path = Path.Combine(path, projFileObject.FullName);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CommonLog.WriteLog(this, e.Message, e.StackTrace);
            }
        }

        private static bool IsInsideFolder(string folder, string filePath)
        {
            // Both paths are normalised with GetFullPath, and the folder gets exactly one trailing
            // separator, so "C:\out2\a.srw" does not count as inside "C:\out". The comparison
            // ignores case.
            string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(filePath);
            return fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        private void ReadChunks(byte[] chunkArr, bool isUnicode)
        {
            try
            {
                int startPosition = 0;
                // In the Unicode layout every field of an entry starts 4 bytes later.
                int countForUnicode = isUnicode ? 4 : 0;

                // An entry ends where the next "ENT*" marker starts. The j != 0 test stops a
                // marker at the very start from closing an empty entry, and the last entry is
                // closed when j reaches the end of the buffer.
                for (int j = 0; j < chunkArr.Length - 4; j++)
                {
                    if ((Encoding.Default.GetString(chunkArr.Skip(j).Take(4).ToArray()).Replace("\0", "") == "ENT*" && j != 0) || j == chunkArr.Length - 5)
                    {
                        // The slice runs from the current entry's start to 4 bytes past the next
                        // marker's start.
                        byte[] array = new byte[j - startPosition + 4];
                        Array.Copy(chunkArr, startPosition, array, 0, array.Length);

                        // Fields at fixed offsets from the entry start (plus 4 in the Unicode
                        // layout): data offset at 8, size at 12, creation seconds at 16, comment
                        // length at 20, name length at 22 and the name from 24.
                        PBFile bchunk = new PBFile(null, null, null)
                        {
                            objectOffset = BitConverter.ToInt32(array.Skip(8 + countForUnicode).Take(4).ToArray(), 0),
                            objectSize = BitConverter.ToInt32(array.Skip(12 + countForUnicode).Take(4).ToArray(), 0),
                            objectCreated = new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(BitConverter.ToInt32(
                                array.Skip(16 + countForUnicode).
                                Take(4).
                                ToArray(), 0)),
                            objectCommLength = BitConverter.ToInt16(array.Skip(20 + countForUnicode).Take(2).ToArray(), 0),
                            objectNameLength = BitConverter.ToInt16(array.Skip(22 + countForUnicode).Take(2).ToArray(), 0)
                        };

                        byte[] nameBytes = array.Skip(24 + countForUnicode).Take(bchunk.objectNameLength).ToArray();

                        if (isUnicode)
                        {
                            bchunk.FullName = Encoding.Unicode.GetString(nameBytes).ToLower();
                        }
                        else
                        {
                            bchunk.FullName = Encoding.Default.GetString(nameBytes).ToLower();
                        }

                        // Keeps at most three characters after the last dot. Example:
                        // "w_main.srwx" becomes "w_main.srw".
                        if (bchunk.FullName.Length > bchunk.FullName.LastIndexOf('.') + 4)
                        {
                            bchunk.FullName = bchunk.FullName.Remove(bchunk.FullName.LastIndexOf('.') + 4);
                        }

                        // The next entry starts at the marker that closed this one.
                        startPosition = j;

                        // Only objects with an ".sr" extension are kept. They are added as
                        // referenced, with the table entry for their extension.
                        if (Path.GetExtension(bchunk.FullName).IndexOf(".sr") == 0)
                        {
                            bchunk.FileExtension = KnownExtensionsInfo.Extensions.Where(c => c.Name == bchunk.FileExtension.Name.ToLower()).
                                FirstOrDefault();
                            bchunk.IsReferenced = true;
                            AllFiles.Add(bchunk);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CommonLog.WriteLog(this, e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// For group report
        /// </summary>
        public override void CollectTypes(List<PBFile> files)
        {
            try
            {
                List<string> array = new List<string>();
                foreach (var item in files)
                {
                    if (item.CleanContent != null)
                    {
                        // For srd and srp files, the search starts at the parenthesis of "table(".
                        // Each lowercase word at the start of a line that is followed by "("
                        // counts: "column(" gives "column".
                        if (item.FileExtension.Name == "srd" || item.FileExtension.Name == "srp")
                        {
                            string input = item.CleanContent.Substring(item.CleanContent.IndexOf("table(") + 5);
                            Regex regexControl = new Regex(@"^[a-z]+(?=\()", RegexOptions.Multiline);
                            array = regexControl.Matches(input).Cast<Match>().Select(m => m.Value).Distinct().ToList();
                        }
                        else
                        {
                            // Other files give the ancestor name of each "type X from Y" line.
                            // Example: "type cb_ok from commandbutton" gives "commandbutton".
                            Regex regexType = new Regex(@"type\s+[A-Za-z0-9_]+\s+from\s+[A-Za-z0-9_]+");

                            array = regexType.Matches(item.CleanContent).Cast<Match>().
                                Select(m => Regex.Replace(m.ToString(), @"type\s+[A-Za-z0-9_]+\s+from\s+", string.Empty, RegexOptions.Multiline)).
                                Distinct().ToList();
                        }
                        // The list is replaced for each file and then appended, so AllControlTypes
                        // holds types from every file until the final Distinct.
                        AllControlTypes.AddRange(array);
                    }
                }

                AllControlTypes = AllControlTypes.Distinct().ToList();
            }
            catch (Exception e)
            {
                CommonLog.WriteLog(this, e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// For group report
        /// Collects SQL queries and assigns a type to each queries
        /// </summary>
        public override void AnalyzeFiles(List<PBFile> files, List<string> skippedFiles = null)
        {
            try
            {
                // In export mode only the number of extracted objects is computed: the Children
                // counts of all pbl entries are added up.
                if (!CommonFileStruct.ExtractFiles)
                {
                    // Only files whose extension is flagged as needed for analysis take part.
                    pbFiles = AllFiles.Where(t => (t.FileExtension.IsNeededForAnalysis)).ToList();

                    CollectTypes(pbFiles);
                    CollectDLL(pbFiles);

                    foreach (PBFile pbFile in pbFiles)
                        embeddedSQL.AddRange(CollectEmbeddedSQL(pbFile));

                    // Search those files and folders that are not used anywhere
                    int i;
                    int count = 0;
                    // Marks objects as unreferenced when their name matches only one referenced
                    // file in the same scope, usually the object itself. The pass repeats until
                    // nothing changes, because removing one object can leave the objects it used
                    // unreferenced. Only a workspace, target or library that nothing holds is a
                    // scope: one read from a wider file is checked as part of that file.
                    foreach (List<PBFile> projectType in new[] { Workspaces, ProjectGroups, Projects })
                    {
                        foreach (var project in projectType.Where(p => p.Parent == null))
                        {
                            // The check runs over this scope and everything below it.
                            List<CommonFileStruct> projList = GetAllChildrens(project);

                            do
                            {
                                count = 0;
                                i = 0;

                                // Each pass rebuilds the list from files that are still
                                // referenced, so an object cleared in one pass no longer counts as
                                // a reference in the next.
                                List<CommonFileStruct> filesInProj = projList.Where(w => w.IsReferenced).ToList();

                                while (i < filesInProj.Count())
                                {
                                    Application.DoEvents();

                                    // Files with the extensions sra, srj and srx are never marked
                                    // unreferenced.
                                    if (filesInProj[i].FileExtension.Name == "sra" ||
                                        filesInProj[i].FileExtension.Name == "srj" ||
                                        filesInProj[i].FileExtension.Name == "srx")
                                    {
                                        i++;
                                        continue;
                                    }

                                    // The count includes the object's own content. Example: u_x
                                    // named only in its own source gives 1, so it is cleared and
                                    // another pass follows. A name found in no content gives 0 and
                                    // stays referenced.
                                    if (filesInProj.Where(w => Regex.Match(w.CleanContent ?? "", @"\b" + filesInProj[i].Name + @"\b", RegexOptions.IgnoreCase).Success).Count() == 1)
                                    {
                                        filesInProj[i].IsReferenced = false;
                                        count++;
                                    }
                                    i++;
                                }
                            } while (count != 0);
                        }
                    }

                }
                else
                {

                    CommonFileStruct.NumberOfExtractFiles =
                    AllFiles.Where(w => w.FileExtension.Name == "pbl").Sum(s => s.Children.Count());

                }
            }
            catch (Exception e)
            {
                CommonLog.WriteLog(this, e.Message, e.StackTrace);
            }
        }

        private void CollectDLL (List<PBFile> pbFiles)
        {
            // Matches a quoted name after the word "library". Example: library "user32.dll" gives
            // user32.dll once the leading spaces and quotes are trimmed.
            string library = @"(?<=(library))\s+""\w*.dll""";

            foreach (var file in pbFiles)
            {
                // Files with no content are skipped and keep any ListDLL they already had.
                if (string.IsNullOrEmpty(file.CleanContent)) continue;

                file.ListDLL = (from Match m in Regex.Matches(file.CleanContent ?? string.Empty, library, RegexOptions.IgnoreCase | RegexOptions.Singleline) 
                                select m.Groups[0].Value.TrimStart().Trim('"')).Distinct().ToList();
            }
        }

        /// <summary>
        /// For group DB report
        /// Collects SQL queries and assigns a type to each queries
        /// </summary>
        public override List<(string fileName, string esql, bool isDyn)> CollectEmbeddedSQL(PBFile file, bool codeFile = false)
        {
            Application.DoEvents();
            List<(string fileName, string esql, bool isDyn)> embeddedSQL = new List<(string fileName, string esql, bool isDyn)>();
            try
            {
                // Content is null when there is nothing to scan, so an empty list is returned.
                if (file.CleanContent == null)
                    return embeddedSQL;
                string content = file.CleanContent;
                // Sets the line-break style that GetLine uses while scanning this file.
                newLine = content.Contains("\r\n") ? "\r\n" : "\n";
                string lineContent = string.Empty;
                // A DataWindow source gives at most one statement: the text between "retrieve=" or
                // "procedure=" and the last "arguments=", "update=" or "sort=". When no such end
                // exists, the rest of that line after the "=" is used. The statement is never
                // marked dynamic, and the semicolon scan below is skipped.
                if (file.FullName.EndsWith("srd"))
                {
                    MatchCollection matches = Regex.Matches(content, @"(retrieve|procedure)\s*=", RegexOptions.Singleline);
                    if (matches.Count > 0)
                    {
                        MatchCollection matchesRetr = Regex.Matches(content, @"(?<=(retrieve\s*=|procedure\s*=)).*(?=((arguments|update|sort)\s*=))", RegexOptions.Singleline);
                        string retrieve = matchesRetr.Count > 0 ? matchesRetr[0].Value : GetLine(content, matches[0].Index).Substring(matches[0].Value.Length + 1);
                        var el = (file.FullName, retrieve, false);
                        embeddedSQL.Add(el);
                    }
                    return embeddedSQL;
                }

                string[] strCompareArray = new string[] { "DESCRIBE", "PREPARE", "UPDATEBLOB", "UPDATE", "SELECTBLOB", "SELECT", "ROLLBACK", "OPEN", "INSERT", "FETCH", "EXECUTE", "DISCONNECT", "DELETE", "CONNECT", "COMMIT", "CLOSE" };

                var patternCursorproc = "DECLARE\\s+[A-z01-9_]+\\s+(CURSOR|PROCEDURE)\\s+FOR\\s+".ToLower();
                var patternExecImmed = "EXECUTE\\s+IMMEDIATE\\s+".ToLower();
                var patternExecUsing = "EXECUTE\\s+[A-z01-9_\\-$#%]+\\s+USING\\s+".ToLower();
                var patternExecute = "DECLARE\\s+[A-z01-9_\\-$#%]+\\s+DYNAMIC\\s+(CURSOR|PROCEDURE)\\s+FOR\\s+".ToLower();
                var st1 = 0; //first index
                // Every statement is taken to end at a semicolon. Each found statement is removed
                // from content, so searching for the first semicolon again moves the scan forward.
                var ind = content.IndexOf(';');
                while (ind != -1)
                {
                    var isDynamic = false;
                    // Fetches the whole line that holds the semicolon and sets bgnLine to where
                    // that line starts.
                    lineContent = GetLine(content, ind + 1);
                    var semicolonInd = lineContent.IndexOf(';');

                    // A semicolon inside a string literal does not end a statement, so the scan
                    // moves on to the next semicolon.
                    if (CheckStringContent(lineContent, ';', semicolonInd))
                        ind = content.IndexOf(';', ind + 1);
                    else
                    {
                        if (Regex.IsMatch(lineContent, "^[ |\\t]*[a-z]+\\s*function") || Regex.IsMatch(lineContent, "^[ |\\t]*[a-z]+\\s*subroutine") || Regex.IsMatch(lineContent, "^[ |\\t]*(event|on)[ |\\t]+")) //user functions
                        {
                            // Function, subroutine and event declaration lines are cut from the
                            // start of the line to the semicolon, and the scan starts again from
                            // the first semicolon.
                            content = content.Remove(bgnLine, ind - bgnLine + 1); //temp for skipp user functions includes SQL
                            ind = content.IndexOf(';');
                            continue;
                        }

                        // A dynamic cursor or procedure declaration anywhere before the semicolon
                        // starts the statement at its first match and makes it dynamic.
                        MatchCollection matchesExecute = Regex.Matches(content.Substring(0, ind).ToLower(), patternExecute);
                        if (matchesExecute.Count > 0)
                        {
                            st1 = matchesExecute[0].Index;
                            isDynamic = true;
                        }
                        else
                        {
                            // Otherwise the statement starts at the last SQL keyword before the
                            // semicolon. When there is none, scanning stops and the statements
                            // found so far are returned.
                            st1 = LastIndexOfAnyStrings(content.Substring(0, ind).ToLower(), strCompareArray);
                            if (st1 == -1)   //sql will be start with plane text
                                return embeddedSQL;

                            var cut = content.Substring(0, st1).ToLower();
                            var newSQL = content.Substring(st1, ind - st1 + 1).ToLower();
                            // EXECUTE IMMEDIATE and EXECUTE x USING both make the statement
                            // dynamic and move its start to where the match begins.
                            if (newSQL.StartsWith("EXECUTE".ToLower()))
                            {
                                MatchCollection matchesExecImmed = Regex.Matches(newSQL, patternExecImmed);
                                MatchCollection matchesExecUsing = Regex.Matches(newSQL, patternExecUsing);
                                if (matchesExecImmed.Count > 0)
                                {
                                    st1 += matchesExecImmed[0].Index;
                                    isDynamic = true;
                                }
                                else if (matchesExecUsing.Count > 0)
                                {
                                    st1 += matchesExecUsing[0].Index;
                                    isDynamic = true;
                                }
                            }
                            else
                            {
                                // For other keywords, a preceding static cursor or procedure
                                // declaration moves the start back to the first such declaration.
                                MatchCollection matchesCursorproc = Regex.Matches(cut, patternCursorproc);
                                if (matchesCursorproc.Count > 0)
                                    st1 = matchesCursorproc[0].Index;
                            }
                        }
                        
                        // Example: for "x = 1\r\nSELECT a FROM t;" the statement starts at
                        // "SELECT" and ends with the semicolon, so "SELECT a FROM t;" is added and
                        // then removed from content.
                        string embSQL = content.Substring(st1, ind - st1 + 1);
                        var el = (file.FullName, embSQL, isDynamic);
                        embeddedSQL.Add(el);

                        content = content.Remove(st1, ind - st1 + 1);
                        ind = content.IndexOf(';');
                    }
                }
            }
            catch (Exception e)
            {
                CommonLog.WriteLog(this, e.Message, e.StackTrace);
            }

            return embeddedSQL;
        }

        string GetLine(string content, int position)
        {
            // Example: with content "ab\r\ncd;\r\nef" and position 7, the last break before 7 is
            // at index 2, so bgnLine is 4. The next break is at 7, so endLine is 7 and the line is
            // "cd;".
            bgnLine = content.Substring(0, position).LastIndexOf(newLine) + newLine.Length;
            endLine = content.IndexOf(newLine, position);
            return content.Substring(bgnLine, endLine - bgnLine);
        }

        /// <summary>
        /// Searching for an occurrence of at least one of the given substrings.
        /// </summary>
        /// <returns>The last index at which one of the substrings occurs in the input string, or -1.</returns>
        public int LastIndexOfAnyStrings(string s, params string[] targets)
        {
            // Case-insensitive; returns the largest position found. Example: for "update t set a =
            // 1 select", UPDATE is at 0 and SELECT at 19, so the result is 19.
            return targets
                    .Select(t => s.ToLower().LastIndexOf(t.ToLower()))
                    .Where(p => p >= 0)
                    .DefaultIfEmpty(-1)
                    .Max();
        }

        /// <summary>
        ///  Check the entry of the character
        /// </summary>
        /// <param name="line">The line where to search</param>
        /// <param name="symb">Search character</param>
        /// <param name="position">Index of character</param>
        /// <returns></returns>
        public bool CheckStringContent(string line, char symb, int position)
        {
            char quot = '\'';
            char dblQuot = '"';
            char tilde = '~';
            // Only the quote kind that occurs first on the line is considered. Splitting on it
            // makes even-indexed pieces outside quotes and odd-indexed pieces inside them.
            if (line.Contains(quot) || line.Contains(dblQuot))
            {
                char quotMark = line.Substring(line.IndexOfAny(new char[] { quot, dblQuot }))[0] == quot ? quot : dblQuot;

                var subStrList = line.Split(quotMark).ToList();
                for (int i = 0; i < subStrList.Count(); i++)
                {
                    int k = i;
                    // A piece that ends with a tilde means the next quote is escaped, so that
                    // piece is joined with the next one, and the check repeats on the joined text.
                    while (subStrList[k].Length > 0 && subStrList[k][subStrList[k].Length - 1] == tilde)
                    {
                        subStrList[i] = subStrList[i] + quotMark.ToString() + subStrList[i + 1];
                        subStrList.RemoveAt(i + 1);
                        if (subStrList[i + 1].Length == 0)
                            break;
                        if (subStrList[i + 1][subStrList[i + 1].Length - 1] == tilde)
                            k = i + 1;
                    }

                    // The first piece that holds the character decides the result. Example: "s =
                    // 'a;b'" gives true because the semicolon is in piece 1, and "x = 'a'; y"
                    // gives false because it is in piece 2. A line without quotes gives false.
                    if (i % 2 == 0 && subStrList[i].Contains(symb))
                        return false;
                    else if (i % 2 != 0 && subStrList[i].Contains(symb))
                        return true;
                }
            }
            return false;
        }
    }
}
