/*
 * The base of the entities, with the long Id that is each one's key, the creation-time contract
 * and the repository interface for aggregate roots.
 */
using System;
using Moonlit.Data;

namespace Sysato.Sample.Domain
{
    public abstract class AggregateRoot
    {
        public long Id { get; set; }
    }

    public interface ICreatedAt
    {
        DateTime CreatedAt { get; set; }
    }

    public interface IScRepository<T> : IRepository<T>
        where T : AggregateRoot
    {
    }
}
