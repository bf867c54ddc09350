/*
 * Static helpers in four groups. The Convert methods forward to conversion extensions on object,
 * and each supplies a default: the type's MaxValue for unsigned types, MinValue for signed
 * integers, 0 for float and null for string. Random draws from one shared generator. RoundUp and
 * RoundDown snap an amount to a positive multiple. In debug builds, MarkStartTime and
 * ShowProcessTime share _startTime, so MarkStartTime must run first for the logged time to mean
 * anything.
 */
namespace com.melnezo.garvibex.core.share.extensions {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Random = System.Random;

    public static class Utils {
        public static bool ConvertBool(object value, bool defaultValue = false) {
            return value.ToBool(defaultValue);
        }

        public static byte ConvertByte(bool value) {
            return value.ToByte();
        }

        /// <summary>
        /// The default here is Byte.MaxValue, so callers must not confuse a real 255 with the
        /// default.
        /// </summary>
        public static byte ConvertByte(object value, byte defaultValue = Byte.MaxValue) {
            return value.ToByte(defaultValue);
        }

        public static short ConvertInt16(object value, short defaultValue = Int16.MinValue) {
            return value.ToInt16(defaultValue);
        }

        public static int ConvertInt32(object value, int defaultValue = Int32.MinValue) {
            return value.ToInt32(defaultValue);
        }

        public static uint ConvertUInt32(object value, uint defaultValue = UInt32.MaxValue) {
            return value.ToUInt32(defaultValue);
        }

        public static long ConvertInt64(object value, long defaultValue = Int64.MinValue) {
            return value.ToInt64(defaultValue);
        }

        public static float ConvertFloat(object value, float defaultValue = 0) {
            return value.ToFloat(defaultValue);
        }

        public static string ConvertString(object value, string defaultValue = null) {
            return value.ConvertString(defaultValue);
        }

        public static DateTime ConvertDateTime(object value) {
            return value.ToDateTime();
        }

        public static DateTime ConvertDateTime(object value, DateTime defaultValue) {
            return value.ToDateTime(defaultValue);
        }

        public static DateTime? ConvertToDateTimeNullable(object value, DateTime? defaultValue = null) {
            return value.ToDateTimeNullable(defaultValue);
        }

        public static int Random(int maxExcluse) {
            // The lower bound is 0, so Random(6) yields 0 through 5.
            return Random(0, maxExcluse);
        }

        /// <summary>
        /// 生成[minIncluse, maxExcluse)的随机数
        /// </summary>
        public static int Random(int minIncluse, int maxExcluse) {
            // Every call advances the same Random instance. Next throws if min exceeds max and
            // returns min when they are equal.
            return _random.Next(minIncluse, maxExcluse);
        }

        /// <summary>
        /// 向上取整
        /// </summary>
        public static long RoundUp(long money, long multiple) {
            DebugManager.Assert(multiple > 0);

            // For example, RoundUp(250, 100): 250 % 100 = 50, so the result is (2 + 1) * 100 =
            // 300. Exact multiples come back unchanged.
            if (money % multiple == 0)
                return money;
            else
                return (money / multiple + 1) * multiple;
        }

        /// <summary>
        /// 向下取整
        /// </summary>
        public static long RoundDown(long money, long multiple) {
            DebugManager.Assert(multiple > 0);

            // Integer division drops the remainder, so for non-negative money RoundDown(250, 100)
            // = 2 * 100 = 200.
            return money / multiple * multiple;
        }

        public static List<T> ToList<T>(params T[] args) {
            try {
                // A null array gives null, while a call with no arguments gives an empty list. On
                // an exception, ExceptionManager is told and null is returned.
                return args == null ? null : new List<T>(args);
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
                return null;
            }
        }

        /// <summary>
        /// Starts at MaxValue, so a report taken before MarkStartTime shows a negative time.
        /// </summary>
        private static DateTime _startTime = DateTime.MaxValue;

        /// <summary>
        /// Calls vanish, arguments included, in builds without DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        public static void MarkStartTime() {
            _startTime = DateTime.Now;
        }

        [Conditional("DEBUG")]
        public static void ShowProcessTime(string text = null) {
            // With "#,###", 1234.6 ms prints as "1,235", and a span that rounds to 0 prints as
            // empty.
            LogManager.LogDebugHighlight("*************process time for {0} = {1}", text, (DateTime.Now - _startTime).TotalMilliseconds.ToString("#,###"));
        }

        private static readonly Random _random = new Random();
    }
}
