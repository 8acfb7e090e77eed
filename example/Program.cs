/*
 * The example host: joins the services as the back end does, then adds shops and an operation log
 * through the repositories, saves them, and prints hilo ids, the Zxpay client's AppId and the Sqb client.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Moonlit;
using Moonlit.Sqb;
using Sysato.Sample.Domain;
using Sysato.Sample.Impl;
using Sysato.Sample.Impl.Utility;
using Sysato.Sample.Options;
using Zxpay.Client;

namespace Sysato.Sample.Example
{
    /// <summary>
    /// An empty module; AddScModule registers it as itself and as IScModule, and the tests check
    /// that registering it twice leaves a single IScModule entry.
    /// </summary>
    public class ExampleModule : IScModule
    {
    }

    public static class Program
    {
        /// <summary>
        /// Public and separate from Main so that JobTests builds its host with exactly these
        /// services.
        /// </summary>
        public static IHostBuilder CreateHostBuilder(string[] args)
        {
            return Host.CreateDefaultBuilder(args)
                .UseContentRoot(AppContext.BaseDirectory)
                .ConfigureServices((context, services) =>
                {
                    // AppOptions is bound to the configuration root, so DbConnectionString and
                    // EnableSensitiveDataLogging are top-level keys.
                    services.Configure<AppOptions>(context.Configuration);
                    // Registers the marked classes of the assembly that holds ScDbContext.
                    services.AddDependencies(typeof(ScDbContext).Assembly);
                    services.AddSc();
                    services.AddScModule<ExampleModule>();
                    services.AddZxpayClient(context.Configuration.GetSection("Zxpay"));
                    services.AddScSqb();
                });
        }

        public static async Task Main(string[] args)
        {
            // Services are resolved from one scope so that the shop and log repositories and the
            // ScDbContext saved at 58 come from the same scope.
            using var host = CreateHostBuilder(args).Build();
            using var scope = host.Services.CreateScope();
            var services = scope.ServiceProvider;
            var configuration = services.GetRequiredService<IConfiguration>();
            services.GetRequiredService<SvApplication>().Init();

            var shops = services.GetRequiredService<IScRepository<CoreShop>>();
            // GetValue gives 0 when "Shops" is missing, so no shop is made. With Shops set to 2,
            // two shops are added.
            for (var i = 0; i < configuration.GetValue<int>("Shops"); i++)
            {
                var shop = new CoreShop();
                shops.Add(shop);
                // Id and CreatedAt are already set by Add, before any save, as the repository test
                // also checks.
                Console.WriteLine($"shop {shop.Id} created at {shop.CreatedAt:O}");
            }
            services.GetRequiredService<IScRepository<CoreOperationLog>>().Add(new CoreOperationLog());
            // Counts the written rows. With Shops set to 2, that is the two shops plus the log, 3.
            Console.WriteLine($"saved {await services.GetRequiredService<ScDbContext>().SaveChangesAsync()} rows");

            var ids = services.GetRequiredService<IIdGenerator>();
            var key = configuration["Key"];
            // The two calls run left to right, so a key never used before prints 1, 2.
            Console.WriteLine($"ids for {key}: {ids.GetNext(key)}, {ids.GetNext(key)}");
            Console.WriteLine($"Zxpay AppId: {services.GetRequiredService<ZxpayClient>().AppId}");
            // Resolving is the whole check: GetRequiredService throws when SqbClient is not
            // registered.
            services.GetRequiredService<SqbClient>();
            Console.WriteLine("Sqb client resolved");
        }
    }
}
