/*
 * Hands out long IDs per key from in-memory blocks of 10 and asks HiloGenerator for a new block
 * start only when the current block is used up, so a start of 11 yields 11 through 20.
 */
using Microsoft.EntityFrameworkCore.ValueGeneration;
using System.Collections.Concurrent;
using Moonlit.DependencyInjection;

namespace Sysato.Sample.Impl
{
    public class IdGenerator: IIdGenerator, ITransientDependency
    {
        /// <summary>
        /// Static, so block state per key is shared by every instance and outlives the transient
        /// lifetime.
        /// </summary>
        private static readonly ConcurrentDictionary<string, HiLoValueGeneratorState> _hiLoValueGenerators = new ConcurrentDictionary<string, HiLoValueGeneratorState>();

        private readonly ScDbContext _db;
        public IdGenerator(ScDbContext db)
        {
            _db = db;
        }

        public long GetNext(string key)
        {
            return _hiLoValueGenerators.GetOrAdd(key, s => new HiLoValueGeneratorState(10))
                .Next<long>(new HiloGenerator(_db, key).GetNewValue);
        }
    }
}
