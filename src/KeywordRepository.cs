/*
 * Reads and writes keyword rows through an Entity Framework context, and looks up a single code
 * through a cache. Listing stacks optional filters onto one query, settles the ordering and hands
 * the query to a paging extension. Saving is an upsert that matches each input by id, then by
 * language and code, and commits the whole batch with one SaveChangesAsync call. Deletes remove
 * the row and return it, or return null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LinqKit;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Dictionary.Keywords.Entities;
using GALREVAN.Framework.Cache;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.DB.Extensions;
using GALREVAN.Dictionary.Keywords.Db;

namespace GALREVAN.Dictionary.Keywords.Business
{
    public partial class KeywordRepository : IKeywordRepository
    {
        /// <summary>
        /// Cache keys are this prefix followed by the keyword code, with no language part.
        /// </summary>
        private const string CachePrefix = "searchkeywords-";
        private readonly KeywordDbContext _dataContext;
        private readonly ICacheService _cacheService;

        public KeywordRepository(KeywordDbContext dataContext, ICacheService cacheService)
        {
            _dataContext = dataContext;
            _cacheService = cacheService;
        }

        public async Task<Pagination<KeywordEntity>> GetAllAsync(KeywordQueryModel queryModel)
        {
            // Missing paging values default to page 1 of 20 rows. The defaults are written back
            // onto the caller's query model, which is why the paging call below can read .Value.
            queryModel.PageSize = queryModel.PageSize.HasValue ? queryModel.PageSize.Value : 20;
            queryModel.CurrentPage = queryModel.CurrentPage.HasValue ? queryModel.CurrentPage.Value : 1;
            var queryData = _dataContext.KeywordEntities.AsQueryable();
            // Keeps rows whose language code, code or value contains the text. Both sides are
            // lowered, so the match ignores case.
            if (queryModel.FullTextSearch != null && !string.IsNullOrEmpty(queryModel.FullTextSearch))
            {
                queryData = queryData.Where(x => x.LanguageCode.ToLower().Contains(queryModel.FullTextSearch.ToLower())
                                                 || x.Code.ToLower().Contains(queryModel.FullTextSearch.ToLower())
                                                 || x.Value.ToLower().Contains(queryModel.FullTextSearch.ToLower()));
            }

            if (queryModel.ListTextSearch != null && queryModel.ListTextSearch.Any())
            {
                // Each term adds an OR branch, so a row passes when any one term appears in any of
                // the three fields. This whole group is then ANDed with the other filters.
                var predicate = PredicateBuilder.New<KeywordEntity>();
                foreach (var term in queryModel.ListTextSearch)
                {
                    predicate.Or(x => x.LanguageCode.ToLower().Contains(term.ToLower())
                                                     || x.Code.ToLower().Contains(term.ToLower())
                                                     || x.Value.ToLower().Contains(term.ToLower()));
                }

                queryData = queryData.Where(predicate);
            }

            // Code and language filters are substring matches, not equality: a Code filter of
            // 'app' also keeps 'apple-pie'.
            if (queryModel.Code != null && !string.IsNullOrEmpty(queryModel.Code))
            {
                queryData = queryData.Where(x => x.Code.ToLower().Contains(queryModel.Code.ToLower()));
            }

            if (queryModel.LanguageCode != null && !string.IsNullOrEmpty(queryModel.LanguageCode))
            {
                queryData = queryData.Where(x => x.LanguageCode.ToLower().Contains(queryModel.LanguageCode.ToLower()));
            }

            if (queryModel.IsActive.HasValue)
            {
                queryData = queryData.Where(x => x.IsActive == queryModel.IsActive.Value);
            }

            var sortData = string.Empty;
            // With no sort, or with '-LastModifiedOnDate', rows are ordered by language and then
            // code, and an empty sort string is passed on. Any other sort is applied only through
            // the formatted string given to the paging call.
            if (string.IsNullOrWhiteSpace(queryModel.Sort) || queryModel.Sort.Equals("-LastModifiedOnDate"))
            {
                queryData = queryData.OrderBy(x => x.LanguageCode).ThenBy(x => x.Code);
            }
            else
            {
                sortData = QueryUtils.FormatSortInput(queryModel.Sort);
            }

            return await queryData.GetPagedAsync(queryModel.CurrentPage.Value, queryModel.PageSize.Value, sortData);
        }

        public Task<KeywordEntity> FindAsync(string keywordCode)
        {
            // The lookup ignores language, so the first row with this code in any language is the
            // one fetched and cached under the code.
            return _cacheService.GetOrSetAsync(CachePrefix + keywordCode,
                () => _dataContext.KeywordEntities.FirstOrDefaultAsync(x => x.Code == keywordCode));
        }

        public async Task<KeywordEntity> SaveAsync(KeywordEntity keyword)
        {
            // Wraps the keyword in a one-element batch. The batch adds exactly one result per
            // input, so the first result is this keyword's stored entity.
            return (await SaveAsync(new[] { keyword })).FirstOrDefault();
        }

        public async Task<IEnumerable<KeywordEntity>> SaveAsync(IEnumerable<KeywordEntity> keywords)
        {
            var updated = new List<KeywordEntity>();
            foreach (var keyword in keywords)
            {
                var entity = await _dataContext.KeywordEntities.FirstOrDefaultAsync(x => x.Id == keyword.Id);
                // The pair lookup lets a keyword without a known id update the existing row for
                // the same language and code, or an earlier entry of this batch not yet saved.
                if (entity == null && keyword.LanguageCode != null && keyword.Code != null)
                {
                    // For a batch holding 'red-apple' twice in one language, the second entry
                    // finds the first in Local and overwrites its fields. The result list then
                    // holds that same entity twice.
                    entity = _dataContext.KeywordEntities.Local.FirstOrDefault(x =>
                        x.LanguageCode == keyword.LanguageCode && x.Code == keyword.Code)
                        ?? await _dataContext.KeywordEntities.FirstOrDefaultAsync(x =>
                        x.LanguageCode == keyword.LanguageCode && x.Code == keyword.Code);
                }

                if (entity == null)
                {
                    // A caller-supplied id is kept; only an empty id is replaced with a new Guid.
                    if (keyword.Id == Guid.Empty)
                    {
                        keyword.Id = Guid.NewGuid();
                    }
                    keyword.IsDeleted = false;
                    _dataContext.KeywordEntities.Add(keyword);
                    updated.Add(keyword);
                }
                else
                {
                    // On a match, the tracked entity is updated in place and returned instead of
                    // the input object, and its IsDeleted flag is cleared.
                    entity.LanguageCode = keyword.LanguageCode;
                    entity.Code = keyword.Code;
                    entity.Value = keyword.Value;
                    entity.IsActive = keyword.IsActive;
                    entity.IsDeleted = false;
                    updated.Add(entity);
                }
            }

            // Nothing is written until this single call, so the batch is saved together. An empty
            // batch still makes the call and returns an empty list.
            await _dataContext.SaveChangesAsync();

            return updated;
        }

        public async Task<KeywordEntity> DeleteAsync(Guid id)
        {
            var res = await _dataContext.KeywordEntities.FirstOrDefaultAsync(x => x.Id == id);
            if (res == null)
            {
                return null;
            }
            // Remove deletes the row itself rather than setting IsDeleted.
            _dataContext.KeywordEntities.Remove(res);
            await _dataContext.SaveChangesAsync();
            return res;
        }

        public async Task<KeywordEntity> DeleteAsync(string languageCode, string keywordCode)
        {
            var res = await _dataContext.KeywordEntities.FirstOrDefaultAsync(x => x.LanguageCode == languageCode && x.Code == keywordCode);
            if (res == null)
            {
                return null;
            }
            _dataContext.KeywordEntities.Remove(res);
            await _dataContext.SaveChangesAsync();
            return res;
        }
    }
}
