using System.Collections.Generic;


namespace CommonFunctionality
{
    /// <summary>
    /// Известные расширения
    /// </summary>
    public class KnownExtensions
    {
        /// <summary>
        /// Список расширений, отрабатываем по порядку расширений в массиве!
        /// </summary>
        public List<Extension> Extensions;

        /// <summary>
        /// Список доступных расширений (в виде строки через ;)
        /// </summary>
        public string SupportedExtensions;

        /// <summary>
        /// Nothing in this class fills these lists, so a new instance leaves every field null until
        /// set by the caller.
        /// </summary>
        public List<string> SupportedExtensionsNames;

        public KnownExtensions()
        {
        }
    }
}
