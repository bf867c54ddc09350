/*
 * Generic holders for enum-like values. DoubleEnum pairs a code with a separate code that is used
 * only for ordering, and SingleEnum holds a single code.
 */
namespace com.melnezo.garvibex.unity.play
{
    using dorlavex.share;

    public class DoubleEnum<T> where T : System.IComparable
    {
        public DoubleEnum(T code, T compareCode)
        {
            Code = code;
            CompareCode = compareCode;
        }

        /// <summary>
        /// Orders by CompareCode alone, so two items with different Codes but equal CompareCodes
        /// give 0. A null sorts after any non-null item, and two nulls are equal.
        /// </summary>
        public static int compare<K>(K r1, K r2) where K : DoubleEnum<T>
        {
            if (r1 == null)
            {
                return r2 == null ? 0 : 1;
            }

            if (r2 == null)
            {
                return -1;
            }

            return r1.CompareCode.CompareTo(r2.CompareCode);
        }

        public T Code
        {
            get;
            private set;
        }

        public T CompareCode
        {
            get;
            private set;
        }
    }

    public class SingleEnum<T>
    {
        public SingleEnum(T code)
        {
            Code = code;
        }

        public T Code
        {
            get;
            private set;
        }
    }

}
