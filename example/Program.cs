/*
 * Reads appsettings.json beside the binary and registers the keyword services from it. Then, in
 * one scope, it creates the schema if missing, saves the second argument's text under the first
 * argument's language, and prints the page a default query returns.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Dictionary.Keywords.Business;
using GALREVAN.Dictionary.Keywords.Db;

namespace GALREVAN.Dictionary.Keywords.Example
{
    /// <summary>
    /// Does a host's part: registers the keyword services, saves the keywords given as
    /// "language keyword-text" and prints every listed keyword.
    /// </summary>
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var configuration = new ConfigurationBuilder().SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json").Build();
            using var provider = new ServiceCollection().RegisterKeywordServiceComponents(configuration).BuildServiceProvider();
            using var scope = provider.CreateScope();
            // Must run before the save, since a database without the keyword table has nothing to
            // write into.
            scope.ServiceProvider.GetRequiredService<KeywordDbContext>().Database.EnsureCreated();
            var keywordService = scope.ServiceProvider.GetRequiredService<IKeywordService>();
            // With fewer than two arguments this throws before anything is saved.
            await keywordService.SaveAsync(args[0], args[1]);
            var page = await keywordService.GetAllAsync(new KeywordQueryModel());
            foreach (var keyword in page.Items)
            {
                Console.WriteLine($"{keyword.LanguageCode} {keyword.Code} {keyword.Value}");
            }
        }
    }
}
