/*
 * Keyword operations offered to callers: the same listing, lookup, save and delete calls as the
 * repository contract, plus saves that take a language code and raw keyword text, from which each
 * keyword's code is derived.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALREVAN.Dictionary.Keywords.Entities;
using GALREVAN.Framework.Common;

namespace GALREVAN.Dictionary.Keywords.Business
{
    public interface IKeywordService
    {
        Task<Pagination<KeywordEntity>> GetAllAsync(KeywordQueryModel queryModel);
        Task<KeywordEntity> FindAsync(string keywordCode);
        Task<KeywordEntity> SaveAsync(KeywordEntity keyword);
        Task<KeywordEntity> SaveAsync(string languageCode, string keyword);
        Task<IEnumerable<KeywordEntity>> SaveAsync(IEnumerable<KeywordEntity> keywords);
        Task<IEnumerable<KeywordEntity>> SaveAsync(string languageCode, string[] keywords);
        Task<KeywordEntity> DeleteAsync(Guid id);
        Task<KeywordEntity> DeleteAsync(string languageCode, string keywordCode);
    }
}
