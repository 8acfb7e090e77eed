/*
 * Maps the CoreTenpayOrder entity to the core_tenpay_order table; only the table name is set here.
 */
using Sysato.Sample.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sysato.Sample.Impl.EntityTypeConfigurations
{
    public class PayOrderEntityTypeConfiguration : IEntityTypeConfiguration<CoreTenpayOrder>
    {
        public void Configure(EntityTypeBuilder<CoreTenpayOrder> builder)
        {
            builder.ToTable("core_tenpay_order");
        }
    }
}
