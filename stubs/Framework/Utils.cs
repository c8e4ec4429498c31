// Stands in for the framework's text helpers, with only the members that src/ calls.
using System.Globalization;
using System.Linq;
using System.Text;

namespace GALREVAN.Framework.Common
{
    public static class Utils
    {
        /// <summary>
        /// Strips Vietnamese diacritics and turns đ/Đ into d/D: "Giày Đỏ" gives "Giay Do".
        /// </summary>
        public static string RemoveVietnameseSign(string input)
        {
            var letters = input.Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark);
            return new string(letters.ToArray()).Replace('đ', 'd').Replace('Đ', 'D').Normalize(NormalizationForm.FormC);
        }
    }
}
