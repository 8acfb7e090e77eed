/*
 * Configures the EF Core context for MySQL with lazy-loading proxies, builds its model from module
 * configurations and library mappings, and runs a row-version step before each asynchronous save.
 * The connection string is read from the options monitor's current value each time a context
 * instance is configured, so a changed setting applies to contexts created afterwards.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Sysato.Sample.Options;
using Sysato.Utility;
using System.Threading;
using System.Threading.Tasks;
using Moonlit.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Moonlit.EntityFrameworkCore.DependencyInjection;
using Moonlit.EntityFrameworkCore.Utilities;

namespace Sysato.Sample.Impl
{
    public class ScDbContext: MoonlitDbContextBase
    {
        private readonly IOptionsMonitor<AppOptions> _options;
        private readonly ILogger<ScDbContext> _logger;
        public ScDbContext(
            IOptionsMonitor<AppOptions> options,
            DbContextOptions<ScDbContext> dbContextOptions,
            ILogger<ScDbContext> logger,
            IDbContextCollections dbContextCollections)
            :base(dbContextOptions, dbContextCollections)
        {
            _options = options;
            _logger = logger;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder
                .UseLazyLoadingProxies()
                .UseMySql(_options.CurrentValue.DbConnectionString, new MySqlServerVersion(new System.Version(8, 0, 21)))
                .EnableSensitiveDataLogging(_options.CurrentValue.EnableSensitiveDataLogging)
                .EnableDetailedErrors();

            // The table name is the same one HiloGenerator writes to.
            optionsBuilder.UseMySqlExtensions("hilo_generator");

            base.OnConfiguring(optionsBuilder);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.ApplyConfigurationsFromSysatoModules();
            modelBuilder.ApplyCapMessage("Cap_CapMessage", "Cap_CapMessage_History");
            modelBuilder.ApplyMoonlit();

            base.OnModelCreating(modelBuilder);
        }

        /// <summary>
        /// Only this async overload runs SaveRowVersion first, so whatever it sets on tracked
        /// entities goes out in the same save; the synchronous SaveChanges overloads are not
        /// overridden in this class.
        /// </summary>
        public override Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
        {
            this.SaveRowVersion();
            return base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
        }
    }
}
