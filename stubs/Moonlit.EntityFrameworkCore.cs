/*
 * Stand-in for the Moonlit framework's EF Core parts: the repository interface and base, the
 * context base, the context and model extensions, and UseHilo's block-reserving id generator.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Moonlit.EntityFrameworkCore.DependencyInjection;

namespace Moonlit.Data
{
    public interface IRepository<T>
    {
        void Add(T entity);
    }
}

namespace Moonlit.EntityFrameworkCore.DependencyInjection
{
    public interface IDbContextCollections
    {
    }

    public class DbContextCollections : IDbContextCollections
    {
    }
}

namespace Moonlit.EntityFrameworkCore
{
    public abstract class MoonlitDbContextBase : DbContext
    {
        protected MoonlitDbContextBase(DbContextOptions options, IDbContextCollections dbContextCollections) : base(options)
        {
        }
    }

    public class EFRepositoryBase<TContext, T> : Moonlit.Data.IRepository<T>
        where TContext : DbContext
        where T : class
    {
        private readonly TContext _dbContext;
        public EFRepositoryBase(TContext dbContext)
        {
            _dbContext = dbContext;
        }

        public virtual void Add(T entity)
        {
            _dbContext.Set<T>().Add(entity);
        }
    }
}

namespace Moonlit.EntityFrameworkCore.Utilities
{
    public static class MoonlitDbContextExtensions
    {
        internal static readonly ConcurrentDictionary<Type, string> HiloTables = new ConcurrentDictionary<Type, string>();

        public static DbContextOptionsBuilder UseMySqlExtensions(this DbContextOptionsBuilder builder, string hiloTable)
        {
            HiloTables[builder.Options.ContextType] = hiloTable;
            return builder;
        }

        public static void SaveRowVersion(this DbContext context)
        {
            foreach (var entry in context.ChangeTracker.Entries().Where(x => x.State == EntityState.Added || x.State == EntityState.Modified))
            {
                foreach (var property in entry.Properties.Where(x => x.Metadata.IsConcurrencyToken))
                {
                    property.CurrentValue = Convert.ChangeType(DateTime.UtcNow.Ticks, property.Metadata.ClrType);
                }
            }
        }

        // This project maps neither CAP messages nor Moonlit's own entities: the builder is returned as it is.
        public static ModelBuilder ApplyCapMessage(this ModelBuilder modelBuilder, string messageTable, string historyTable)
        {
            return modelBuilder;
        }

        public static ModelBuilder ApplyMoonlit(this ModelBuilder modelBuilder)
        {
            return modelBuilder;
        }
    }
}

namespace Moonlit.EntityFrameworkCore.Extensions.Utilities
{
    public static class PropertyBuilderExtensions
    {
        /// <summary>Generates the property's values from blocks of blockSize reserved under key in the hilo table.</summary>
        public static PropertyBuilder UseHilo(this PropertyBuilder builder, string key, int blockSize)
        {
            return builder.HasValueGenerator((property, entityType) => new HiloValueGenerator(key, blockSize));
        }
    }

    public class HiloValueGenerator : ValueGenerator<long>
    {
        private static readonly ConcurrentDictionary<string, HiLoValueGeneratorState> States = new ConcurrentDictionary<string, HiLoValueGeneratorState>();
        private readonly string _key;
        private readonly int _blockSize;
        public HiloValueGenerator(string key, int blockSize)
        {
            _key = key;
            _blockSize = blockSize;
        }

        public override bool GeneratesTemporaryValues => false;

        public override long Next(EntityEntry entry)
        {
            return States.GetOrAdd(_key, x => new HiLoValueGeneratorState(_blockSize)).Next<long>(() => ReserveBlock(entry.Context));
        }

        private long ReserveBlock(DbContext context)
        {
            var table = Moonlit.EntityFrameworkCore.Utilities.MoonlitDbContextExtensions.HiloTables[context.GetType()];
            context.Database.OpenConnection();
            try
            {
                using var command = context.Database.GetDbConnection().CreateCommand();
                command.Transaction = context.Database.CurrentTransaction?.GetDbTransaction();
                command.CommandText = $"INSERT INTO {table} (name, value) VALUES (@key, LAST_INSERT_ID(1)) ON DUPLICATE KEY UPDATE value = LAST_INSERT_ID(value + @size); SELECT LAST_INSERT_ID()";
                foreach (var (name, value) in new (string, object)[] { ("@key", _key), ("@size", _blockSize) })
                {
                    var parameter = command.CreateParameter();
                    parameter.ParameterName = name;
                    parameter.Value = value;
                    command.Parameters.Add(parameter);
                }
                return Convert.ToInt64(command.ExecuteScalar());
            }
            finally
            {
                context.Database.CloseConnection();
            }
        }
    }
}
