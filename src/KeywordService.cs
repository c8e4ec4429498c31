/*
 * Passes listing, lookup, batch save and delete straight to the repository, and adds saves from
 * raw text. The text is split on commas and trimmed, and each value gets a URL-style code from
 * BuildKeywordCode. The resulting batch is then upserted in the given language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALREVAN.Dictionary.Keywords.Entities;
using GALREVAN.Framework.Common;

namespace GALREVAN.Dictionary.Keywords.Business
{
    public class KeywordService : IKeywordService
    {
        private readonly IKeywordRepository _keywordRepository;

        /// <summary>
        /// Each of these characters, including a single space, becomes a dash in a generated code.
        /// </summary>
        private readonly char[] InvalidUrlCharacters =
        {
            ' ', ',', '.', '<', '>', '?', '/', '\'', '"', '[', ']', '{', '}', '`', '~', '!', '@', '#', '$', '%', '^', '*',
            '(', ')', '|', '®', '+', '’', '‘', '™'
        };

        public KeywordService(IKeywordRepository keywordRepository)
        {
            _keywordRepository = keywordRepository;
        }
        public Task<Pagination<KeywordEntity>> GetAllAsync(KeywordQueryModel queryModel)
        {
            return _keywordRepository.GetAllAsync(queryModel);
        }

        public Task<KeywordEntity> FindAsync(string keywordCode)
        {
            return _keywordRepository.FindAsync(keywordCode);
        }

        public Task<KeywordEntity> SaveAsync(KeywordEntity keyword)
        {
            return _keywordRepository.SaveAsync(keyword);
        }

        public async Task<KeywordEntity> SaveAsync(string languageCode, string keyword)
        {
            // For 'red apple, , Blue' this yields ['red apple', 'Blue'], and only the entity for
            // 'red apple' is returned. Text with no non-empty part returns null.
            var keywords = keyword.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            return (await SaveAsync(languageCode, keywords)).FirstOrDefault();
        }

        public Task<IEnumerable<KeywordEntity>> SaveAsync(string languageCode, string[] keywords)
        {
            var entities = new List<KeywordEntity>();
            foreach (var item in keywords)
            {
                var keywordValue = item.Trim();
                if (string.IsNullOrEmpty(keywordValue))
                {
                    continue;
                }

                // Values whose built codes are equal reach the repository with the same language
                // and code, so they end up in one row holding the later value.
                var model = new KeywordEntity()
                {
                    Code = BuildKeywordCode(keywordValue),
                    LanguageCode = languageCode,
                    Value = keywordValue,
                    IsActive = true
                };
                entities.Add(model);
            }

            return SaveAsync(entities);
        }

        public Task<IEnumerable<KeywordEntity>> SaveAsync(IEnumerable<KeywordEntity> keywords)
        {
            return _keywordRepository.SaveAsync(keywords);
        }

        public Task<KeywordEntity> DeleteAsync(Guid id)
        {
            return _keywordRepository.DeleteAsync(id);
        }

        public Task<KeywordEntity> DeleteAsync(string languageCode, string keywordCode)
        {
            return _keywordRepository.DeleteAsync(languageCode, keywordCode);
        }
        private string BuildKeywordCode(string input)
        {
            if (string.IsNullOrEmpty(input)) return "";
            input = Utils.RemoveVietnameseSign(input);
            // replace double spaces
            while (input.Contains("  "))
                input = input.Replace("  ", "-");

            // replace invalid chars with dash
            int index = input.IndexOfAny(InvalidUrlCharacters);
            // Traced from the text left by sign removal, 'Hi,  you!' becomes 'Hi,-you!' after the
            // double-space step. This loop turns it into 'Hi--you-', collapsing gives 'Hi-you-',
            // and trimming and lowering give 'hi-you'.
            while (index > -1)
            {
                // Replace swaps every occurrence of that character at once, so the loop runs once
                // per distinct invalid character. It ends because '-' is not in the set.
                input = input.Replace(input[index], '-');
                index = input.IndexOfAny(InvalidUrlCharacters);
            }
            // collapse repeated dashes
            while (input.Contains("--"))
                input = input.Replace("--", "-");

            // trim
            input = input.Trim('-');
            return input.ToLower();
        }
    }
}
