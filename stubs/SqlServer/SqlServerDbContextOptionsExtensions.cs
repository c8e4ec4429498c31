// Stands in for SQL Server, a host these machines lack: UseSqlServer hands the same connection
// string to EF Core's SQLite provider. Built only with -p:SqlServerStandIn=true.
namespace Microsoft.EntityFrameworkCore
{
    public static class SqlServerDbContextOptionsExtensions
    {
        public static DbContextOptionsBuilder UseSqlServer(this DbContextOptionsBuilder optionsBuilder, string connectionString)
        {
            return optionsBuilder.UseSqlite(connectionString);
        }
    }
}
