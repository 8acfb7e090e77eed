/*
 * Exposes ScEfRepositoryBase as IScRepository<T> for aggregate roots, passing the same ScDbContext
 * through.
 */
using Moonlit.Data;
using Sysato.Sample.Domain;

namespace Sysato.Sample.Impl
{
    public class ScEfRepository<T> : ScEfRepositoryBase<T>, IScRepository<T>
        where T : AggregateRoot
    {
        public ScEfRepository(ScDbContext dbContext) : base(dbContext)
        {
        }
    }
}
