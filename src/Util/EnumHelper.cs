using System;

namespace Util
{
    public static class EnumHelper
    {
        /// <summary>
        /// Every value of the enum T, in value order.
        /// </summary>
        public static T[] GetValues<T>()
        {
            return (T[])Enum.GetValues(typeof(T));
        }
    }
}
