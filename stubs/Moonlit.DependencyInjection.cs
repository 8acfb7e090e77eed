/*
 * Stand-in for the Moonlit framework's dependency injection: the lifetime markers and the
 * registration of the classes that carry them.
 */
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Moonlit.DependencyInjection;
using Moonlit.EntityFrameworkCore.DependencyInjection;

namespace Moonlit.DependencyInjection
{
    public interface ITransientDependency
    {
    }

    public interface IScopedDependency
    {
    }
}

namespace Moonlit
{
    public static class MoonlitServiceCollectionExtensions
    {
        /// <summary>
        /// Registers each non-abstract class of the assemblies marked ITransientDependency or
        /// IScopedDependency as itself and as each interface it implements, with that marker's
        /// lifetime; an open generic class as an open generic.
        /// </summary>
        public static IServiceCollection AddDependencies(this IServiceCollection services, params Assembly[] assemblies)
        {
            services.TryAddSingleton<IDbContextCollections, DbContextCollections>();
            foreach (var type in assemblies.SelectMany(x => x.GetTypes()).Where(x => x.IsClass && !x.IsAbstract))
            {
                ServiceLifetime lifetime;
                if (typeof(IScopedDependency).IsAssignableFrom(type))
                {
                    lifetime = ServiceLifetime.Scoped;
                }
                else if (typeof(ITransientDependency).IsAssignableFrom(type))
                {
                    lifetime = ServiceLifetime.Transient;
                }
                else
                {
                    continue;
                }

                services.Add(new ServiceDescriptor(type, type, lifetime));
                foreach (var service in type.GetInterfaces().Where(x => x != typeof(IScopedDependency) && x != typeof(ITransientDependency)))
                {
                    services.Add(new ServiceDescriptor(service.ContainsGenericParameters ? service.GetGenericTypeDefinition() : service, type, lifetime));
                }
            }
            return services;
        }
    }
}
