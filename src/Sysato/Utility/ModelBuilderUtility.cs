/*
 * Applies the entity type configurations of every loaded Sysato assembly to a model.
 */
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace Sysato.Utility
{
    public static class ModelBuilderUtility
    {
        public static ModelBuilder ApplyConfigurationsFromSysatoModules(this ModelBuilder modelBuilder)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(x => x.GetName().Name.StartsWith("Sysato.")))
            {
                modelBuilder.ApplyConfigurationsFromAssembly(assembly);
            }
            return modelBuilder;
        }
    }
}
