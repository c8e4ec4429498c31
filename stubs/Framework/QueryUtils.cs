// Stands in for the framework's query helpers, with only the members that src/ calls.
using System;
using System.Linq;

namespace GALREVAN.Framework.Business
{
    public static class QueryUtils
    {
        /// <summary>
        /// Turns "-Value,Code" into the dynamic LINQ order clause "Value desc, Code asc".
        /// </summary>
        public static string FormatSortInput(string sort)
        {
            var fields = sort.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(x => x.StartsWith("-") ? x.Substring(1) + " desc" : x.TrimStart('+') + " asc");
            return string.Join(", ", fields);
        }
    }
}
