/*
 * One stored keyword: a display Value, a Code that saves match together with LanguageCode, and
 * active and deleted flags.
 */
using System;

namespace GALREVAN.Dictionary.Keywords.Entities
{
    public class KeywordEntity
    {
        public Guid Id { get; set; }
        public string LanguageCode { get; set; }
        public string Code { get; set; }
        public string Value { get; set; }
        public bool IsActive { get; set; }
        public bool IsDeleted { get; set; }
    }
}
