/*
 * The application's settings that the data context reads.
 */
namespace Sysato.Sample.Options
{
    public class AppOptions
    {
        public string DbConnectionString { get; set; }
        public bool EnableSensitiveDataLogging { get; set; }
    }
}
