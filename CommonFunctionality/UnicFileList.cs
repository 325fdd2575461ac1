using System.Collections.Generic;

namespace CommonFunctionality
{
    public class UnicFileList<T>:List<T>
    {
        public UnicFileList(IEnumerable<T> list) : base(list)
        {

        }

        /// <summary>
        /// Hides List Add to skip an item that the list already holds; calls through a List
        /// reference skip this method.
        /// </summary>
        public new void Add(T item)
        {
            if (!Contains(item))
                base.Add(item);
        }
    }
}
