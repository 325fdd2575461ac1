using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace CommonFunctionality
{
    /// <summary>
    /// Вспомогательные функции
    /// </summary>
    public class Helper
    {

        /// <summary>
        /// Снятие атрибута с файла по полному пути в файловой системе
        /// </summary>
        /// <param name="filePath">Полный путь к файлу</param>
        public static void ClearReadOnlyFlags(string filePath)
        {
            var attributes = File.GetAttributes(filePath);
            // The attributes are written back only when the read-only bit is set, so a file that
            // is already writable is left untouched.
            if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                attributes = RemoveAttribute(attributes, FileAttributes.ReadOnly);
                File.SetAttributes(filePath, attributes);
            }

        }

        /// <summary>
        /// снятия установленного признака "только для чтения"
        /// </summary>
        private static FileAttributes RemoveAttribute(FileAttributes attributes, FileAttributes attributesToRemove)
        {
            return attributes & ~attributesToRemove;
        }

        /// <summary>
        /// Получение полного пути из обрезанного
        /// </summary>
        public static string GetFullPath(string filePath, string fileName)
        {
            var result = string.Empty;
            try
            {
                // A drive letter followed by a slash or backslash, as in "C:\a.txt", counts as
                // already absolute and is returned unchanged.
                if (Regex.IsMatch(fileName, @"\w:[\\|//]"))
                {
                    result = fileName;
                }
                else
                {
                    // Everything after the last separator in filePath is dropped and fileName is
                    // appended. For example "D:\docs\main.xlsx" with "sub\b.xlsx" gives
                    // "D:\docs\sub\b.xlsx".
                    result = Path.GetFullPath(filePath.Substring(0, filePath.LastIndexOfAny(new[] { '\\', '/' }) + 1) +
                                              fileName);
                }
            }
            catch (Exception e)
            {
                // Any failure, including a null argument or an invalid path, is only logged, and
                // the caller gets an empty string instead of an exception.
                Debug.WriteLine("e.ToString() = {0}", e.ToString());
            }
           
            return result;
        }
    }
}
