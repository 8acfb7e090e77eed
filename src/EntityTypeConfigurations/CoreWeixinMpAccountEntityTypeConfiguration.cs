/*
 * Maps the CoreWeixinMpAccount entity to the core_weixinmpaccount table; columns and keys follow
 * conventions or other configuration.
 */
using Sysato.Sample.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sysato.Sample.Impl.EntityTypeConfigurations
{
    public class CoreWeixinMpAccountEntityTypeConfiguration : IEntityTypeConfiguration<CoreWeixinMpAccount>
    {
        public void Configure(EntityTypeBuilder<CoreWeixinMpAccount> builder)
        {
            builder.ToTable("core_weixinmpaccount");
        }
    }
}
