// Stands in for the framework's paging request, with only the members that src/ calls.
using System.Collections.Generic;

namespace GALREVAN.Framework.Common
{
    public class PaginationRequest
    {
        public int? PageSize { get; set; }
        public int? CurrentPage { get; set; }
        public string FullTextSearch { get; set; }
        public List<string> ListTextSearch { get; set; }
        public string Sort { get; set; }
    }
}
