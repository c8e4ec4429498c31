/*
 * Registers cache components, a pooled SQL Server keyword context, and a scoped repository and
 * service. Each scope therefore gets its own repository and service over a context taken from the
 * pool.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Dictionary.Keywords.Db;
using GALREVAN.Dictionary.Keywords.Db.Configs;
using GALREVAN.Framework.Cache.Integrations;

namespace GALREVAN.Dictionary.Keywords.Business
{
    /// <summary>
    /// Extension methods for registering services.
    /// </summary>
    public static class KeywordServiceCollectionExtensions
    {
        /// <summary>
        /// Registers all dependency services required for using dictionary domain into your service collection.
        /// </summary>
        public static IServiceCollection RegisterKeywordServiceComponents(this IServiceCollection services, IConfiguration configuration)
        {
            services.RegisterCacheComponents(configuration);
            var dbSettings = configuration.GetSection("KeywordDbSettings").Get<KeywordDbSettings>();
            // Settings fall back through sections: KeywordDbSettings, then DictionaryDbSettings,
            // then DbSettings. Each later section is read only when the one before gave no
            // settings or a blank connection string.
            if (dbSettings == null || string.IsNullOrWhiteSpace(dbSettings.ConnectionString))
            {
                dbSettings = configuration.GetSection("DictionaryDbSettings").Get<KeywordDbSettings>();
            }
            if (dbSettings == null || string.IsNullOrWhiteSpace(dbSettings.ConnectionString))
            {
                dbSettings = configuration.GetSection("DbSettings").Get<KeywordDbSettings>();
            }
            // The lambda runs when the pool configures a context, using whichever settings the
            // fallback chain ended on.
            services.AddDbContextPool<KeywordDbContext>(x => x.UseSqlServer(dbSettings.ConnectionString));
            services.AddScoped<IKeywordRepository, KeywordRepository>();
            services.AddScoped<IKeywordService, KeywordService>();
            return services;
        }
    }
}
