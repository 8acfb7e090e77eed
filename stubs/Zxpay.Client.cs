/*
 * Stand-in for the Zxpay client library: options, a client that keeps its credentials and makes no
 * payment calls, the factory that makes it and the registration of that factory.
 */
using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Zxpay.Client
{
    public class ZxpayClientOptions
    {
        public string AppId { get; set; }
        public string AppSecret { get; set; }
    }

    public class ZxpayClient
    {
        public ZxpayClient(string appId, string appSecret)
        {
            AppId = appId;
            AppSecret = appSecret;
        }

        public string AppId { get; }
        public string AppSecret { get; }
    }

    public interface IZxpayClientFactory
    {
        ZxpayClient Create(string appId, string appSecret, HttpClient httpClient);
    }

    public class ZxpayClientFactory : IZxpayClientFactory
    {
        public ZxpayClient Create(string appId, string appSecret, HttpClient httpClient)
        {
            return new ZxpayClient(appId, appSecret);
        }
    }

    public static class ZxpayServiceCollectionExtensions
    {
        public static IServiceCollection AddZxpay(this IServiceCollection services)
        {
            return services.AddSingleton<IZxpayClientFactory, ZxpayClientFactory>();
        }
    }
}
