/*
 * Maps the CoreShop entity to the core_shop table and sets its Id to be generated through UseHilo
 * with the key "core_shop.id" and blocks of 10.
 */
using Sysato.Sample.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Moonlit.EntityFrameworkCore.Extensions.Utilities;

namespace Sysato.Sample.Impl.EntityTypeConfigurations
{
    public class CoreShopEntityTypeConfiguration : IEntityTypeConfiguration<CoreShop>
    {
        public void Configure(EntityTypeBuilder<CoreShop> builder)
        {
            builder.ToTable("core_shop");

            builder.Property(x => x.Id).UseHilo("core_shop.id", 10);
        }
    }
}
