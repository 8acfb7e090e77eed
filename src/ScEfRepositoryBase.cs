/*
 * Base repository for aggregate roots over ScDbContext that stamps a creation time on add.
 */
using Moonlit.EntityFrameworkCore;
using Sysato.Sample.Domain;
using System;
using Moonlit.DependencyInjection;

namespace Sysato.Sample.Impl
{
    public class ScEfRepositoryBase<T>:
        EFRepositoryBase<ScDbContext, T>, ITransientDependency
        where T: AggregateRoot
    {
        public ScEfRepositoryBase(ScDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Any ICreatedAt entity gets the local DateTime.Now, replacing a value the caller set,
        /// before the base Add runs.
        /// </summary>
        public override void Add(T entity)
        {
            if(entity is ICreatedAt createdAt)
            {
                createdAt.CreatedAt = DateTime.Now;
            }
            base.Add(entity);
        }
    }
}
