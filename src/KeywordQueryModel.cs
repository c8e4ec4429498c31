/*
 * Keyword listing filters, added to the paging, sort and text-search fields inherited from
 * PaginationRequest.
 */
using System.Collections.Generic;
using GALREVAN.Framework.Common;

namespace GALREVAN.Dictionary.Keywords.Business
{
    public class KeywordQueryModel : PaginationRequest
    {
        public string LanguageCode { get; set; }
        public string Code { get; set; }
        public bool? IsActive { get; set; }
    }
}
