// Stands in for the framework's cache service, on Microsoft.Extensions.Caching.Memory.
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;

namespace GALREVAN.Framework.Cache
{
    public class MemoryCacheService : ICacheService
    {
        private readonly IMemoryCache _memoryCache;

        public MemoryCacheService(IMemoryCache memoryCache)
        {
            _memoryCache = memoryCache;
        }

        public async Task<T> GetOrSetAsync<T>(string key, Func<Task<T>> getValue) where T : class
        {
            if (_memoryCache.TryGetValue(key, out T value))
            {
                return value;
            }

            value = await getValue();
            if (value != null)
            {
                _memoryCache.Set(key, value);
            }
            return value;
        }
    }
}
