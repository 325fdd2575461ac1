using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Dialogs;


namespace CommonFunctionality
{
    /// <summary>
    /// Исходный файл
    /// </summary>
    public class FoundFile
    {
        /// <summary>
        /// Полное имя файла
        /// </summary>
        public string FullFileName;

        /// <summary>
        /// Базовый каталог
        /// </summary>
        public string BaseFolder;

        /// <summary>
        /// With no base folder given, the file's own directory is used, so BaseFolder is never null
        /// for a rooted file name.
        /// </summary>
        public FoundFile(string fullFileName, string baseFolder = null)
        {
            // Only null triggers the fallback; an empty string is kept as the base folder.
            if (baseFolder == null)
                baseFolder = Path.GetDirectoryName(fullFileName);
            FullFileName = fullFileName;
            BaseFolder = baseFolder;
        }

        /// <summary>
        /// Two found files are the same file when their full names match, letter case aside.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is FoundFile other && string.Equals(FullFileName, other.FullFileName, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(FullFileName);
        }
    }
}
