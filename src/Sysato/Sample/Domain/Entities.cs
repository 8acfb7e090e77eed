/*
 * The entities that ScDbContext maps, each to its own table.
 */
using System;

namespace Sysato.Sample.Domain
{
    public class CoreShop : AggregateRoot, ICreatedAt
    {
        public DateTime CreatedAt { get; set; }
    }

    public class CoreOperationLog : AggregateRoot, ICreatedAt
    {
        public DateTime CreatedAt { get; set; }
    }

    public class CoreTenpayOrder : AggregateRoot, ICreatedAt
    {
        public DateTime CreatedAt { get; set; }
    }

    public class CoreWeixinMpAccount : AggregateRoot
    {
    }
}
