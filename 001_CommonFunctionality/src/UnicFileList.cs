using System.Collections.Generic;

namespace CommonFunctionality
{
    public class UnicFileList<T>:List<T>
    {
        public UnicFileList(IEnumerable<T> list) : base(list)
        {

        }

        /// <summary>
        /// Hides List Add without checks, so duplicates are kept and calls through a List reference
        /// skip this method.
        /// </summary>
        public new void Add(T item)
        {
            base.Add(item);
        }
    }
}
