// Stand-in for the VallaLio.Seed framework: an EF Core context over the in-memory store, with lazy-loading
// proxies. Its model holds every non-abstract EntityAutoInc type of the given assembly; contexts made with
// the same database name share the data, which lasts as long as the process.
using System.Linq;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using VallaLio.Seed.NLayer.Domain;

namespace VallaLio.Seed.NLayer.Data
{
    public class DataContext : DbContext, IDataContext
    {
        private readonly Assembly entities;
        private readonly string databaseName;

        public DataContext(Assembly entities, string databaseName)
        {
            this.entities = entities;
            this.databaseName = databaseName;
        }

        public IDataView<T, K> GetView<T, K>() where T : class
        {
            return new DataView<T, K>(this);
        }

        public void ApplyChanges(bool detectChanges = true)
        {
            ChangeTracker.AutoDetectChangesEnabled = detectChanges;
            try
            {
                SaveChanges();
            }
            finally
            {
                ChangeTracker.AutoDetectChangesEnabled = true;
            }
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseInMemoryDatabase(databaseName)
                .UseLazyLoadingProxies(proxies => proxies.IgnoreNonVirtualNavigations());
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            foreach (var type in entities.GetTypes().Where(t => !t.IsAbstract && typeof(EntityAutoInc).IsAssignableFrom(t)))
            {
                modelBuilder.Entity(type);
            }
        }
    }
}
