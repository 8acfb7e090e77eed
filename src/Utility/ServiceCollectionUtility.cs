/*
 * Extension methods that register the data context, the HTTP client factory, module singletons and
 * the Zxpay and Sqb clients on an IServiceCollection.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Sysato.Sample.Options;
using Moonlit;
using Microsoft.Extensions.Options;
using Zxpay.Client;
using Microsoft.Extensions.Configuration;
using Moonlit.Sqb;

namespace Sysato.Sample.Impl.Utility
{
    public static class ServiceCollectionUtility
    {
        public static IServiceCollection AddSc(this IServiceCollection services)
        {
            services.AddHttpClient();

            services.AddDbContext<ScDbContext>();

            return services;
        }

        /// <summary>
        /// The module is built once at registration time, and that one instance serves both as T
        /// and in the IScModule collection; TryAddEnumerable skips a second IScModule entry of the
        /// same type, so calling this twice for one T adds two T registrations but only one
        /// IScModule.
        /// </summary>
        public static IServiceCollection AddScModule<T>(this IServiceCollection services) where T: class, IScModule
        {
            var module = ActivatorUtilities.CreateInstance<T>(null);
            services.AddSingleton(module);
            services.TryAddEnumerable(ServiceDescriptor.Singleton(typeof(IScModule), module));
            return services;
        }

        public static IServiceCollection AddZxpayClient(this IServiceCollection services, IConfiguration configuration)
        {
            services.AddZxpay();
            services.Configure<ZxpayClientOptions>(configuration);
            services.AddScoped<ZxpayClient>(CreateZxpayClient);
            return services;
        }

        /// <summary>
        /// Runs once per scope and reads CurrentValue at that moment, so changed AppId or AppSecret
        /// settings reach new scopes.
        /// </summary>
        private static ZxpayClient CreateZxpayClient(IServiceProvider serviceProvider)
        {
            var factory = serviceProvider.GetRequiredService<IZxpayClientFactory>();
            var options = serviceProvider.GetRequiredService<IOptionsMonitor<ZxpayClientOptions>>();
            return factory.Create(options.CurrentValue.AppId, options.CurrentValue.AppSecret, null);
        }

        public static IServiceCollection AddScSqb(this IServiceCollection services)
        {
            services.AddScoped<SqbClient>();
            return services;
        }
    }
}
