/*
 * Declares ServiceDescovery, an empty class whose parameterless constructor does nothing.
 */
namespace Sysato.Sample.ServiceDiscovery
{
    public class ServiceDescovery
    {
        public ServiceDescovery()
        {
        }
    }
}
