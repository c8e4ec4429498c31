// Stands in for the framework's paging extensions for EF Core queries.
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.Common;

namespace GALREVAN.Framework.DB.Extensions
{
    public static class QueryableExtensions
    {
        /// <summary>
        /// Orders by the dynamic LINQ clause when one is given, then reads one page and the total count.
        /// </summary>
        public static async Task<Pagination<T>> GetPagedAsync<T>(this IQueryable<T> query, int currentPage, int pageSize, string sort)
        {
            if (!string.IsNullOrEmpty(sort))
            {
                query = query.OrderBy(sort);
            }

            return new Pagination<T>
            {
                TotalCount = await query.CountAsync(),
                Items = await query.Skip((currentPage - 1) * pageSize).Take(pageSize).ToListAsync(),
                CurrentPage = currentPage,
                PageSize = pageSize
            };
        }
    }
}
