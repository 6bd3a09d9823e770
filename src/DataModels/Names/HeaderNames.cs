/*
 * Base for the header-name classes. Subclasses declare public static string arrays of accepted
 * column header spellings. ContainsHeader tests a header either against every array on a type,
 * gathered by reflection, or against one given array.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SkySonde_Processor.DataModels.Names
{
    public class HeaderNames
    {
        /// <summary>
        /// Reads each public field with GetValue(null), since the lists are static, and appends the
        /// contents of fields that hold a string array; other fields, such as string constants, are
        /// skipped. Without FlattenHierarchy, static fields inherited from a base class are not
        /// returned, so only arrays declared on the given type are gathered.
        /// </summary>
        protected static List<String> BuildTypeHeaderList(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            fields.AddRange(type.GetFields());

            List<String> headerStrList = new List<String>();
            foreach (FieldInfo field in fields)
            {
                object fieldValue = field.GetValue(null);
                if (fieldValue is String[])
                {
                    String[] fieldNameArr = (String[])fieldValue;
                    headerStrList.AddRange(fieldNameArr);
                }
            }

            return headerStrList;
        }


        public HeaderNames()
        {
        }

        /// <summary>
        /// Rebuilds the list by reflection on every call, then matches by exact, case-sensitive
        /// equality.
        /// </summary>
        public static bool ContainsHeader(Type type, String headerStr)
        {
            List<String> headerStrList = BuildTypeHeaderList(type);
            return headerStrList.Contains(headerStr);
        }

        /// <summary>
        /// Returns false for an empty array. The comparison is ordinal and case-sensitive, so
        /// 'time' does not match 'Time'.
        /// </summary>
        public static bool ContainsHeader(String headerStr, String[] searchArr)
        {
            foreach (String searchStr in searchArr)
                if (headerStr == searchStr)
                    return true;
            return false;
        }

        public static string[] TimeElapsedMinutesStrings = { "Time (Elapsed Minutes)", "Time", "TIME" };
        public static string[] TimeElapsedSecondsStrings = { "Time (Elapsed Seconds)", "Time Sec" };
        public static string[] TimeGMTStrings = { "Time GMT" };
        public static string[] FlagStrings = { "Flag", "Fl" };

    }

}
