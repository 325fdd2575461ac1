using System;
using System.Windows.Forms;


namespace CommonFunctionality
{
    /// <summary>
    /// Класс для хранения информации об отдельном расширении файла
    /// </summary>
    public class Extension
    {
        /// <summary>
        /// Имя
        /// </summary>
        public string Name;

        /// <summary>
        /// Расширение
        /// </summary>
        public string Type;

        /// <summary>
        /// Необходимо разбирать
        /// </summary>
        public bool IsNeededForAnalysis;

        /// <summary>
        /// Each of name and type stands in for the other when null, so only passing both as null
        /// leaves either field null.
        /// </summary>
        public Extension(string name, string type, bool isNeededForAnalysis = true)
        {
            // Null falls back to the type, so the display name is never null while a type is
            // given.
            Name = name ?? type;
            Type = type ?? name;
            IsNeededForAnalysis = isNeededForAnalysis;
        }
    }
}
