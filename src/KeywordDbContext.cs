/*
 * EF Core context holding the keyword rows; its provider and connection string come in through the
 * options registration supplies.
 */
using Microsoft.EntityFrameworkCore;
using GALREVAN.Dictionary.Keywords.Entities;

namespace GALREVAN.Dictionary.Keywords.Db
{
    public class KeywordDbContext : DbContext
    {
        public KeywordDbContext(DbContextOptions<KeywordDbContext> options) : base(options)
        {
        }

        public DbSet<KeywordEntity> KeywordEntities { get; set; }
    }
}
