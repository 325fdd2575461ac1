/*
 * Writes PowerBuilder-specific HTML report sections on top of BaseReporter. File lists are
 * narrowed to entries whose extension is marked for analysis before being passed to the base
 * sections. AllFilesInfo drives the whole run: it calls the base section, reports missing files,
 * then emits referenced and unreferenced statistics, UI controls, embedded SQL, DLLs and a tree
 * inside one additional-information block. It casts the stored info to CollectingPBInfo and its
 * file list to List<PBFile>, so other types cause an InvalidCastException.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;

using CommonFunctionality;

namespace PBExtrAndAssessment
{
    public class PBReporter<T> : CommonFunctionality.BaseReporter<T> where T : CommonFileStruct
    {
        /// <summary>
        /// Set only by the constructor that takes the info object; after the parameterless
        /// constructor it stays null and AllFilesInfo cannot run.
        /// </summary>
        private CollectingBaseInfo<T> sourceInfo { get; set; }

        #region [=== Constructors ===]
        public PBReporter()
        { }
        public PBReporter(CollectingBaseInfo<T> info) : base(info)
        {
            sourceInfo = info;
        }
        #endregion

        /// <summary>
        /// Keeps analysable files and also every file that does not exist, so missing files are
        /// listed even when their extension is not analysed.
        /// </summary>
        public override void FilesUsedInfo(List<T> files) => base.FilesUsedInfo(files.Where(t => t.FileExtension.IsNeededForAnalysis || !t.FileExist).ToList());
        /// <summary>
        /// The caller's style argument is replaced by a bold style on every call.
        /// </summary>
        public override void SelSourceFilesInfo( List<T> files, 
                                                 List<ExtensionsCount> extensionsCounts,
                                                 List<(string fileName, string esql, bool isDyn)> embeddedSQL = null,
                                                 string style = "")
                                                 => base.SelSourceFilesInfo(files.Where(t => t.FileExtension.IsNeededForAnalysis).ToList(),
                                                                            extensionsCounts,
                                                                            embeddedSQL,
                                                                            "font-weight: bold");
        public override void AllFilesInfo()          //information about metrics
        {
            UnicFileList<T> allFiles = sourceInfo.AllFiles;
            // Taken before the base section runs, and then shared by every section below.
            List<T> filesForMetrics = allFiles.Where(t => t.FileExtension.IsNeededForAnalysis).ToList();
            base.AllFilesInfo();
            NotRefFiles(filesForMetrics);

            StartCollectingAdditionalInformation();
            StatisticForFilesWithRef(filesForMetrics);
            StatisticForFilesWithoutRef(filesForMetrics);
            ExpandedStatistics(filesForMetrics);
            UIControlsInfo(((CollectingPBInfo)(object)sourceInfo).AllControlTypes);
            EmbeddedSQLInfo(sourceInfo.embeddedSQL);
            DLLInfo((List<PBFile>)(object)sourceInfo.AllFiles);
            TreeStatistics("Statistics info for PBW, PBT, PBL and extracted files");
            EndCollectingAdditionalInformation();
        }

        /// <summary>
        /// Merges the DLL names of all files, lowercases them and removes duplicates. For example,
        /// "Foo.dll" and "FOO.DLL" appear once as "foo.dll". The section is omitted when no file
        /// lists a DLL.
        /// </summary>
        private void DLLInfo(List<PBFile> allFiles)
        {
            List<string> dllInfo = new List<string>();
            foreach (PBFile w in allFiles.Where(w => w.ListDLL.Count > 0))
            {
                dllInfo.AddRange(w.ListDLL);
            }
            if (dllInfo.Count() > 0)
            {
                SlideBlockStart("Referenced DLL-files:&#11022;", 3);
                AddLine("<ol>");
                foreach (string d in dllInfo.Select(s => s.ToLower()).Distinct()) AddLine($"<li>{d}</li>");
                AddLine("</ol>");
                SlideBlockEnd();
            }
        }

        public override void EmbeddedSQLInfo(List<(string fileName, string esql, bool isDyn)> embeddedSqlList, string style = "")
        {
            // Counts distinct file names, so one file with several statements counts once.
            int cntFilesWithESQL = embeddedSqlList.Select(el => el.fileName).ToList().Distinct().ToList().Count;
            int cntESQLDyn = embeddedSqlList.Where(el => el.isDyn).Count();
            // Counts lines by splitting each statement on Environment.NewLine. A statement with no
            // line break counts 1, and "a" + NewLine + "b" counts 2; an empty list gives 0.
            int minLinesOfESQLCode = embeddedSqlList.Select(el => el.esql).ToList().Select(elem => elem.Split(new string[] { Environment.NewLine }, StringSplitOptions.None).Length).Sum();


            // EndsWith here is case-sensitive, so a name ending in "SRD" is not matched. The count
            // below counts statements, so one SRD file with three statements adds three.
            var embeddedSQLList_with_srd_extension = embeddedSqlList.Where(el => el.fileName.EndsWith("srd"));
            int cntESQLDynSrdFiles = embeddedSQLList_with_srd_extension.Count();

            SlideBlockStart("Embedded SQL Info&#11022;", 3);
            AddLine($"<p style='font-weight: bold;{style}'>Files with E-SQL: {cntFilesWithESQL}</p>");
            AddLine($"<p style='font-weight: bold;{style}'>Minimum lines of E-SQL code: {minLinesOfESQLCode}</p>");
            // Total UTF-8 bytes are divided by 33 using integer division, and one is added to any
            // non-zero result. For example, 100 bytes gives 3 and is shown as 4, while 20 bytes
            // gives 0 and is shown as 0.
            int measuredLinesOfESQLCode = embeddedSqlList.Sum(elem => Encoding.UTF8.GetByteCount(elem.esql)) / 33;
            AddLine($"<p style='font-weight: bold;{style}'>Minimum measured lines of E-SQL code: {(measuredLinesOfESQLCode == 0 ? 0 : (measuredLinesOfESQLCode + 1))}</p>");

            if (cntESQLDynSrdFiles > 0)
            {
                SlideBlockStart("SRD-files with Embedded SQL&#11022;", 3);
                int minLinesOfESQLComponentCode = embeddedSQLList_with_srd_extension.Select(el => el.esql).ToList().Select(elem => elem.Split(new string[] { Environment.NewLine }, StringSplitOptions.None).Length).Sum();

                AddLine($"<p style='font-weight: bold;{style}'>Total SRD-files with E-SQL: {cntESQLDynSrdFiles}</p>");
                AddLine($"<p style='font-weight: bold;{style}'>Minimum lines of E-SQL code in SRD-files: {minLinesOfESQLComponentCode}</p>");
                int measuredLinesOfESQLCodeInSRD = embeddedSQLList_with_srd_extension.Sum(elem => Encoding.UTF8.GetByteCount(elem.esql)) / 33;
                AddLine($"<p style='font-weight: bold;{style}'>Minimum measured lines of E-SQL code in SRD-files: {(measuredLinesOfESQLCodeInSRD == 0 ? 0 : (measuredLinesOfESQLCodeInSRD + 1))}</p>");
                SlideBlockEnd();
            }

            if (cntESQLDyn > 0)
            {
                SlideBlockStart("Dynamic Embedded SQL Info&#11022;", 3);
                // Grouping on file name and statement drops repeated identical dynamic statements,
                // so each pair is listed once.
                var q = from el in embeddedSqlList.Where(el => el.isDyn)
                        group el by new { el.fileName, el.esql } into g
                        select new { fileName = g.Key.fileName, esql = g.Key.esql };
                AddLine(" <ul>");
                foreach (var el in q.ToList())
                {
                    AddLine($"     <li><span class=\"caret\">File: {HtmlText(el.fileName)}</span>");
                    AddLine($"         <ul class=\"nested\">");
                    AddLine($"           <li>Statement: {HtmlText(el.esql)}</li>");
                    AddLine($"         </ul>");
                    AddLine($"     </li>");
                }
                AddLine(" </ul>");
                SlideBlockEnd();
            }
            // Closes the outer block opened for the embedded SQL section; the inner blocks are
            // already closed at this point.
            SlideBlockEnd();
        }

        /// <summary>
        /// Collects distinct names of files that do not exist; the base section is called only when
        /// there is at least one.
        /// </summary>
        private void NotRefFiles(List<T> files)
        {
            List<string> notRefFilesPath = new List<string>();
            notRefFilesPath.AddRange(files.Where(el => !el.FileExist)
                                          .Select(s => s.Name)
                                          .Distinct()
                                          .ToList());

            if (notRefFilesPath.Count != 0)
                base.NotRefFiles(notRefFilesPath);
        }

        /// <summary>
        /// A null list emits nothing, and an empty list emits only the outer heading. A name
        /// without "_" is a default control, a name with "_" not starting "pfc" is a user control,
        /// and any name starting "pfc" is PFC. For example, "datawindow" is default, "u_dw" is user
        /// and "pfc_u_dw" is PFC, while "pfcx" lands in both the default and PFC lists.
        /// </summary>
        public override void UIControlsInfo(List<string> controlsTypes, string style = "")
        {
            if (controlsTypes != null)
            {
                SlideBlockStart("Used UI-controls&#11022;", 3, "#0000ff", "none", style);
                if (controlsTypes.Count() > 0)
                {
                    SlideBlockStart("List of default controls&#11022;", 4, "0000ff", "none", style);
                    AddLine($"<p style='{style}'>" +
                            string.Join($"<br>{Environment.NewLine}", controlsTypes.Where(w => !w.Contains("_")).ToArray().Distinct())
                            + "</p>");
                    SlideBlockEnd();

                    SlideBlockStart("List of user controls&#11022;", 4, "0000ff", "none", style);
                    AddLine($"<p style='{style}'>" +
                            string.Join($"<br>{Environment.NewLine}", controlsTypes.Where(w => !w.StartsWith("pfc") && w.Contains("_")).ToArray().Distinct())
                            + "</p>");
                    SlideBlockEnd();

                    SlideBlockStart("List of PFC (PowerBuilder Foundation Class) controls&#11022;", 4, "0000ff", "none", style);
                    AddLine($"<p style='{style}'>" +
                            string.Join($"<br>{Environment.NewLine}", controlsTypes.Where(w => w.StartsWith("pfc")).ToArray().Distinct())
                            + "</p>");
                    SlideBlockEnd();
                }
                SlideBlockEnd();
            }
        }
        /// <summary>
        /// Extension info is collected for the subset even when the section is skipped. The section
        /// appears only when the subset is neither empty nor the whole list: 4 of 10 referenced is
        /// shown, 10 of 10 is not.
        /// </summary>
        private void StatisticForFilesWithRef(List<T> files, string style = "")
        {
            var filesWithRef = files.Where(w => w.IsReferenced).ToList();
            CollectingBaseInfo<T>.CollectExtensionsInfo(filesWithRef);
            if (filesWithRef.Count() > 0 && (filesWithRef.Count() != files.Count))
            {
                SlideBlockStart("Referenced file list&#11022;", 3);
                AddLine($"<h4 style='{style}'>Total Files: {filesWithRef.Count()}</h4>");
                // This call goes through the override above, so the analysable filter and bold
                // style apply again; no extension counts are passed.
                SelSourceFilesInfo(filesWithRef, null, style: "font-weight: bold");

                SlideBlockStart("List of files with references&#11022;", 4);
                AddLine("<ul class=\"listNumb\">");
                // The join turns the names into consecutive list items inside one line.
                AddLine($"   <li>{string.Join($"</li> <li>{Environment.NewLine}", filesWithRef.Select(x => HtmlText(x.FullName)).ToArray())} </li>");
                AddLine("</ul>");
                SlideBlockEnd();

                SlideBlockEnd();
            }
        }
        /// <summary>
        /// Mirrors the referenced statistics with the opposite test, so with 4 of 10 referenced
        /// this section lists the other 6.
        /// </summary>
        private void StatisticForFilesWithoutRef(List<T> files, string style = "")
        {
            var filesWithoutRef = files.Where(w => !w.IsReferenced).ToList();
            CollectingBaseInfo<T>.CollectExtensionsInfo(filesWithoutRef);

            if (filesWithoutRef.Count() > 0 && filesWithoutRef.Count() != files.Count)
            {
                SlideBlockStart("Not referenced file list&#11022;", 3);
                AddLine($"<h4 style='{style}'>Total Files: {filesWithoutRef.Count()}</h4>");
                SelSourceFilesInfo(filesWithoutRef, null, style: "font-weight: bold");

                SlideBlockStart("List of files without references&#11022;", 4);
                AddLine("<ul class=\"listNumb\">");
                AddLine($"   <li>{string.Join($"</li> <li>{Environment.NewLine}", filesWithoutRef.Select(x => HtmlText(x.FullName)).ToArray())}</li>");
                AddLine("</ul>");
                SlideBlockEnd();

                SlideBlockEnd();
            }
        }
        /// <summary>
        /// Appends the given text unchanged as one line; null or empty input adds nothing.
        /// </summary>
        public void PBInfo(string PBcontent)
        {
            if (!string.IsNullOrEmpty(PBcontent))
                AddLine(PBcontent);
        }
    }
}
