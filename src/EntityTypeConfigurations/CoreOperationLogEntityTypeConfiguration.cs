/*
 * Maps the CoreOperationLog entity to the core_operationlog table, leaving every other mapping
 * choice to conventions or other configuration.
 */
using Sysato.Sample.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Moonlit.EntityFrameworkCore.Extensions.Utilities;

namespace Sysato.Sample.Impl.EntityTypeConfigurations
{
    public class CoreOperationLogEntityTypeConfiguration : IEntityTypeConfiguration<CoreOperationLog>
    {
        public void Configure(EntityTypeBuilder<CoreOperationLog> builder)
        {
            builder.ToTable("core_operationlog");
        }
    }
}
