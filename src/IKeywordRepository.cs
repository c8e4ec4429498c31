/*
 * Contract for keyword storage: paged filtered listing, lookup by code, single or batch upsert
 * that returns the stored entities, and deletion either by id or by language and code pair.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALREVAN.Dictionary.Keywords.Entities;
using GALREVAN.Framework.Common;

namespace GALREVAN.Dictionary.Keywords.Business
{
    public interface IKeywordRepository
    {
        Task<Pagination<KeywordEntity>> GetAllAsync(KeywordQueryModel queryModel);
        Task<KeywordEntity> FindAsync(string keywordCode);
        Task<KeywordEntity> SaveAsync(KeywordEntity keyword);
        Task<IEnumerable<KeywordEntity>> SaveAsync(IEnumerable<KeywordEntity> keywords);
        Task<KeywordEntity> DeleteAsync(Guid id);
        Task<KeywordEntity> DeleteAsync(string languageCode, string keywordCode);
    }
}
