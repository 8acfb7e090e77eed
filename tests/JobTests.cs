/*
 * One test a job, against the MariaDB of ./setup-db, with the services joined by the example's host.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Sysato.Sample.Domain;
using Sysato.Sample.Example;
using Sysato.Sample.Impl;
using Sysato.Sample.Impl.Utility;
using Xunit;
using Zxpay.Client;

namespace Sysato.Sample.Impl.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test and disposes it afterwards, so each test gets its
    /// own host and its own key.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// The in-memory source comes last, so it overrides the files. Reload reloads file-based
        /// providers from their sources, which drops values set through ChangeSetting. The
        /// in-memory provider keeps them.
        /// </summary>
        private readonly IHost _host = Program.CreateHostBuilder(new string[0])
            .ConfigureAppConfiguration(x => x.AddInMemoryCollection())
            .Build();
        /// <summary>
        /// A key that is new in each run, so hilo sequences start from 1 whatever earlier runs
        /// stored.
        /// </summary>
        private readonly string _key = "test." + Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            _host.Dispose();
        }

        /// <summary>
        /// Each call opens a new scope that is never disposed, so two calls give separate scoped
        /// instances, such as two different ScDbContexts.
        /// </summary>
        private T Resolve<T>()
        {
            return _host.Services.CreateScope().ServiceProvider.GetRequiredService<T>();
        }

        private void ChangeSetting(string key, string value)
        {
            var configuration = (IConfigurationRoot)_host.Services.GetRequiredService<IConfiguration>();
            configuration[key] = value;
            // Reload raises the configuration's reload token after the value is written to every
            // provider.
            configuration.Reload();
        }

        [Fact]
        public void HiloGeneratorStartsANewKeyAtOneAndStepsByTen()
        {
            var db = Resolve<ScDbContext>();
            using var transaction = db.Database.BeginTransaction();
            var generator = new HiloGenerator(db, _key);
            // A new key starts at 1, and each call moves on by ten: 1, 11, 21.
            Assert.Equal(new long[] { 1, 11, 21 }, new[] { generator.GetNewValue(), generator.GetNewValue(), generator.GetNewValue() });
            transaction.Commit();
        }

        [Fact]
        public void IdGeneratorHandsOutBlocksSharedByEveryInstance()
        {
            var generator = Resolve<IIdGenerator>();
            // Eleven calls give 1 to 10 from the first block and 11 from the next one.
            Assert.Equal(Enumerable.Range(1, 11).Select(x => (long)x), Enumerable.Range(1, 11).Select(x => generator.GetNext(_key)).ToList());
            // A generator from another scope goes on at 12, so the block state is shared between
            // instances, not kept in each.
            Assert.Equal(12, Resolve<IIdGenerator>().GetNext(_key));
        }

        [Fact]
        public async Task RepositoriesStampAndSaveEveryEntity()
        {
            var scope = _host.Services.CreateScope().ServiceProvider;
            // The preset year-2000 time must be replaced by Add, as checked at 517.
            var shop = new CoreShop { CreatedAt = new DateTime(2000, 1, 1) };
            scope.GetRequiredService<IScRepository<CoreShop>>().Add(shop);
            var log = new CoreOperationLog();
            scope.GetRequiredService<IScRepository<CoreOperationLog>>().Add(log);
            var account = new CoreWeixinMpAccount();
            scope.GetRequiredService<IScRepository<CoreWeixinMpAccount>>().Add(account);
            var order = new CoreTenpayOrder();
            scope.GetRequiredService<IScRepository<CoreTenpayOrder>>().Add(order);

            Assert.True(shop.Id > 0);
            Assert.InRange(shop.CreatedAt, DateTime.Now.AddMinutes(-1), DateTime.Now);
            // One row for each of the four entities added in this scope.
            Assert.Equal(4, await scope.GetRequiredService<ScDbContext>().SaveChangesAsync());

            // A context from a new scope tracks none of the added entities, so each Any query
            // reads the database.
            var db = Resolve<ScDbContext>();
            Assert.True(db.Set<CoreShop>().Any(x => x.Id == shop.Id));
            Assert.True(db.Set<CoreOperationLog>().Any(x => x.Id == log.Id));
            Assert.True(db.Set<CoreWeixinMpAccount>().Any(x => x.Id == account.Id));
            Assert.True(db.Set<CoreTenpayOrder>().Any(x => x.Id == order.Id));
        }

        [Fact]
        public void AddScModuleKeepsOneInstanceAndOneModuleEntry()
        {
            var services = new ServiceCollection().AddScModule<ExampleModule>().AddScModule<ExampleModule>();

            var provider = services.BuildServiceProvider();
            var modules = provider.GetServices<ExampleModule>().ToList();
            // Two registrations leave two ExampleModule entries.
            Assert.Equal(2, modules.Count);
            // Only one IScModule entry remains, and it is the same instance as the first
            // ExampleModule entry.
            Assert.Same(modules[0], Assert.Single(provider.GetServices<IScModule>()));
        }

        [Fact]
        public void ZxpayClientsOfNewScopesCarryTheCurrentSettings()
        {
            var client = Resolve<ZxpayClient>();
            // The first client carries the values from the Zxpay section of the example's
            // configuration.
            Assert.Equal(("example-app", "example-secret"), (client.AppId, client.AppSecret));

            ChangeSetting("Zxpay:AppId", "changed-app");
            ChangeSetting("Zxpay:AppSecret", "changed-secret");
            // A client from a new scope carries the changed settings.
            client = Resolve<ZxpayClient>();
            Assert.Equal(("changed-app", "changed-secret"), (client.AppId, client.AppSecret));
        }

        [Fact]
        public void ScDbContextUsesTheConnectionStringCurrentWhenItIsMade()
        {
            // The connection string is read when the context is made. Each Resolve makes a new
            // context, so the change at 555 shows up only in contexts made after it.
            Assert.DoesNotContain("Connection Timeout=7", Resolve<ScDbContext>().Database.GetConnectionString());
            Assert.False(Resolve<ScDbContext>().GetService<IDbContextOptions>().FindExtension<CoreOptionsExtension>().IsSensitiveDataLoggingEnabled);
            // Appends a timeout to the current string, which the later context must then contain.
            ChangeSetting("DbConnectionString", Resolve<IConfiguration>()["DbConnectionString"] + ";Connection Timeout=7");
            Assert.Contains("Connection Timeout=7", Resolve<ScDbContext>().Database.GetConnectionString());
        }
    }
}
