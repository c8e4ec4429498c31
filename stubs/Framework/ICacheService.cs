// Stands in for the framework's cache service, with only the call that src/ makes.
using System;
using System.Threading.Tasks;

namespace GALREVAN.Framework.Cache
{
    public interface ICacheService
    {
        /// <summary>
        /// Returns the value cached under the key, else reads it with getValue and caches it unless null.
        /// </summary>
        Task<T> GetOrSetAsync<T>(string key, Func<Task<T>> getValue) where T : class;
    }
}
