/*
 * Drives the keyword service through dependency injection: BuildProvider registers it from
 * in-memory settings, CreateService adds a fresh temp database with its schema, and ListCodesAsync
 * reduces a listed page to its codes. The tests then check settings fallback and context pooling,
 * filtering, sorting, paging, cached lookups, saving and deleting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Dictionary.Keywords.Business;
using GALREVAN.Dictionary.Keywords.Db;
using GALREVAN.Dictionary.Keywords.Entities;
using Xunit;

namespace GALREVAN.Dictionary.Keywords.Tests
{
    /// <summary>
    /// Each test registers the services as a host does, on a SQLite file of its own.
    /// </summary>
    public class KeywordServiceTests
    {
        /// <summary>
        /// Runs the same registration extension the host uses, so each test gets the host's
        /// lifetimes and settings lookup; disposing the provider is left to the caller.
        /// </summary>
        private static ServiceProvider BuildProvider(Dictionary<string, string> settings)
        {
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(settings).Build();
            return new ServiceCollection().RegisterKeywordServiceComponents(configuration).BuildServiceProvider();
        }

        private static IKeywordService CreateService()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            // The scope stays open so the returned service can keep using the context it resolved.
            var scope = BuildProvider(new() { ["KeywordDbSettings:ConnectionString"] = "Data Source=" + file }).CreateScope();
            scope.ServiceProvider.GetRequiredService<KeywordDbContext>().Database.EnsureCreated();
            return scope.ServiceProvider.GetRequiredService<IKeywordService>();
        }

        /// <summary>
        /// Keeps the codes in page order, so the arrays compared in the tests check order as well
        /// as content.
        /// </summary>
        private static async Task<string[]> ListCodesAsync(IKeywordService service, KeywordQueryModel queryModel)
        {
            return (await service.GetAllAsync(queryModel)).Items.Select(x => x.Code).ToArray();
        }

        /// <summary>
        /// Worked cases: a non-blank keyword setting wins; a blank one (" ") counts as unset and
        /// the dictionary setting is used; with both null the general DbSettings value applies.
        /// </summary>
        [Theory]
        [InlineData("Data Source=k.db", "Data Source=d.db", "Data Source=k.db")]
        [InlineData(" ", "Data Source=d.db", "Data Source=d.db")]
        [InlineData(null, null, "Data Source=db.db")]
        public void RegisterTakesFirstSettingsWithConnectionStringAndPoolsContext(string keyword, string dictionary, string expected)
        {
            using var provider = BuildProvider(new()
            {
                ["KeywordDbSettings:ConnectionString"] = keyword,
                ["DictionaryDbSettings:ConnectionString"] = dictionary,
                ["DbSettings:ConnectionString"] = "Data Source=db.db"
            });
            // Taken in the first scope and compared after that scope is disposed; getting the same
            // instance in a new scope shows the context is pooled, not built per scope.
            KeywordDbContext context;
            using (var scope = provider.CreateScope())
            {
                Assert.NotNull(scope.ServiceProvider.GetRequiredService<IKeywordService>());
                context = scope.ServiceProvider.GetRequiredService<KeywordDbContext>();
                Assert.Equal(expected, context.Database.GetConnectionString());
            }
            using (var scope = provider.CreateScope())
            {
                Assert.Same(context, scope.ServiceProvider.GetRequiredService<KeywordDbContext>());
            }
        }

        [Fact]
        public async Task GetAllListsByLanguageAndCodeWithPagingDefaults()
        {
            var service = CreateService();
            await service.SaveAsync("en", "Red Shoes, Blue Hat, Green");
            var queryModel = new KeywordQueryModel();

            var page = await service.GetAllAsync(queryModel);

            // Three comma-separated phrases become three keywords, listed by code when no sort is
            // given: blue-hat, green, red-shoes.
            Assert.Equal(new[] { "blue-hat", "green", "red-shoes" }, page.Items.Select(x => x.Code));
            Assert.Equal(3, page.TotalCount);
            // GetAllAsync writes the paging defaults back into the query model it was given: page
            // size 20, page 1.
            Assert.Equal(20, queryModel.PageSize);
            Assert.Equal(1, queryModel.CurrentPage);
        }

        [Fact]
        public async Task GetAllFiltersCaseInsensitively()
        {
            var service = CreateService();
            await service.SaveAsync(new[]
            {
                new KeywordEntity { LanguageCode = "en-US", Code = "Red-Shoes", Value = "Red Shoes", IsActive = true },
                new KeywordEntity { LanguageCode = "en-US", Code = "blue-hat", Value = "Blue Hat", IsActive = true },
                new KeywordEntity { LanguageCode = "vi", Code = "giay-do", Value = "Giày Đỏ", IsActive = false }
            });

            // Search text matches regardless of case: "SHOES" finds the row whose value is "Red
            // Shoes".
            Assert.Equal(new[] { "Red-Shoes" }, await ListCodesAsync(service, new KeywordQueryModel { FullTextSearch = "SHOES" }));
            Assert.Equal(new[] { "Red-Shoes" }, await ListCodesAsync(service, new KeywordQueryModel { Code = "Red" }));
            Assert.Equal(2, (await ListCodesAsync(service, new KeywordQueryModel { LanguageCode = "en-US" })).Length);
            // An unset IsActive applies no status filter, since the inactive giay-do shows up in
            // other results; false keeps only that row.
            Assert.Equal(new[] { "giay-do" }, await ListCodesAsync(service, new KeywordQueryModel { IsActive = false }));
            // Any one term keeps a row; the terms together are AND-ed with the other filters.
            var terms = new List<string> { "HAT", "giay" };
            // "HAT" matches blue-hat and "giay" matches giay-do; adding IsActive = true in the
            // next query drops the inactive giay-do.
            Assert.Equal(new[] { "blue-hat", "giay-do" }, await ListCodesAsync(service, new KeywordQueryModel { ListTextSearch = terms }));
            Assert.Equal(new[] { "blue-hat" }, await ListCodesAsync(service, new KeywordQueryModel { ListTextSearch = terms, IsActive = true }));
        }

        [Fact]
        public async Task GetAllSortsAndPages()
        {
            var service = CreateService();
            await service.SaveAsync("en", new[] { "Red Shoes", "Blue Hat", "Green" });

            // Codes descending are red-shoes, green, blue-hat, so a page of two holds the first
            // pair; values ascending end with Red Shoes, alone on page two.
            Assert.Equal(new[] { "red-shoes", "green" }, await ListCodesAsync(service, new KeywordQueryModel { Sort = "-Code", PageSize = 2 }));
            Assert.Equal(new[] { "red-shoes" }, await ListCodesAsync(service, new KeywordQueryModel { Sort = "+Value", PageSize = 2, CurrentPage = 2 }));
            // A sort on a name the entity lacks does not throw here, and the listing keeps its
            // default code order.
            Assert.Equal(new[] { "blue-hat", "green", "red-shoes" }, await ListCodesAsync(service, new KeywordQueryModel { Sort = "-LastModifiedOnDate" }));
        }

        [Fact]
        public async Task FindReadsThroughCacheAndDoesNotCacheMisses()
        {
            var service = CreateService();
            // This miss must not be cached, or the lookup after the save would still return null.
            Assert.Null(await service.FindAsync("red-shoes"));
            var saved = await service.SaveAsync("en", "Red Shoes");

            Assert.Equal(saved.Id, (await service.FindAsync("red-shoes")).Id);
            await service.DeleteAsync(saved.Id);
            // Still found after the delete, because the earlier lookup was cached and deleting
            // does not remove that entry.
            Assert.Equal(saved.Id, (await service.FindAsync("red-shoes")).Id);
        }

        [Fact]
        public async Task SaveEntityUpdatesByIdElseByLanguageAndCode()
        {
            var service = CreateService();
            var saved = await service.SaveAsync(new KeywordEntity { LanguageCode = "en", Code = "red", Value = "Red" });

            // Same Id, so the first row is updated in place, its code changing from red to
            // red-shoes.
            var byId = await service.SaveAsync(new KeywordEntity { Id = saved.Id, LanguageCode = "en", Code = "red-shoes", Value = "Red Shoes" });
            // No Id, but the language and code match the existing row, so that row is updated
            // again rather than a second one inserted.
            var byCode = await service.SaveAsync(new KeywordEntity { LanguageCode = "en", Code = "red-shoes", Value = "Red shoes", IsActive = true });

            Assert.Equal(saved.Id, byId.Id);
            Assert.Equal(saved.Id, byCode.Id);
            var page = await service.GetAllAsync(new KeywordQueryModel());
            Assert.Equal("Red shoes", Assert.Single(page.Items).Value);
        }

        [Fact]
        public async Task SaveTextBuildsUrlFriendlyCodes()
        {
            var service = CreateService();

            // The text splits on commas and drops the empty tail; "Red  Shoes!" loses punctuation
            // and case, with its spaces as one hyphen, giving red-shoes; "Giày Đỏ" loses its
            // marks, giving giay-do; "red shoes" maps to red-shoes again.
            var first = await service.SaveAsync("vi", "Red  Shoes!, Giày Đỏ, red shoes,");
            // A blank entry is skipped and the trademark sign is dropped, so only blue-hat is
            // saved.
            var fromArray = await service.SaveAsync("vi", new[] { " ", "Blue Hat™" });

            Assert.Equal("red-shoes", first.Code);
            Assert.Equal("blue-hat", Assert.Single(fromArray).Code);
            var listed = (await service.GetAllAsync(new KeywordQueryModel())).Items;
            // The keyword keeps the original text as its value and is saved as active.
            Assert.Contains(listed, x => x.Code == "giay-do" && x.Value == "Giày Đỏ" && x.IsActive);
            // The repeated red shoes phrase leaves only one row.
            Assert.Single(listed, x => x.Code == "red-shoes");
        }

        [Fact]
        public async Task DeleteByIdRemovesKeywordAndReturnsNullWhenMissing()
        {
            var service = CreateService();
            var saved = await service.SaveAsync("en", "Red Shoes");

            // An unknown id deletes nothing and returns null.
            Assert.Null(await service.DeleteAsync(Guid.NewGuid()));
            Assert.Equal(saved.Id, (await service.DeleteAsync(saved.Id)).Id);
            Assert.Empty((await service.GetAllAsync(new KeywordQueryModel())).Items);
        }

        [Fact]
        public async Task DeleteByLanguageAndCodeRemovesKeywordAndReturnsNullWhenMissing()
        {
            var service = CreateService();
            var saved = await service.SaveAsync("en", "Red Shoes");

            // An unknown code in an existing language returns null without deleting anything.
            Assert.Null(await service.DeleteAsync("en", "no-such-code"));
            Assert.Equal(saved.Id, (await service.DeleteAsync("en", "red-shoes")).Id);
            Assert.Empty((await service.GetAllAsync(new KeywordQueryModel())).Items);
        }
    }
}
