using System.Collections.Generic;

namespace SkySonde_Processor.DataModels
{
    public static class ListExtensions
    {
        /// <summary>
        /// A new list with the same items, so the caller can change it without touching the
        /// original (HeaderDictionary hands out its name and unit lists this way).
        /// </summary>
        public static List<T> Clone<T>(this List<T> list)
        {
            return new List<T>(list);
        }
    }
}
