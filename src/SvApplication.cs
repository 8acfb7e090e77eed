/*
 * Declares a class marked IScopedDependency whose Init method takes no action.
 */
using Sysato.Sample.Options;
using System.Net.Http;
using Microsoft.Extensions.Logging;
using Moonlit.DependencyInjection;

namespace Sysato.Sample.Impl
{
    public class SvApplication: IScopedDependency
    {
        public void Init()
        {

        }
    }
}
