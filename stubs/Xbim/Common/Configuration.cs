// Stand-in for Xbim.Common.Configuration (Xbim.Essentials): the service set-up 002's Program.cs does at
// start. The stand-in's models are always held in memory; the chosen store kind is only recorded.
using Microsoft.Extensions.DependencyInjection;

namespace Xbim.Common.Configuration
{
    public sealed class XbimServices
    {
        public static XbimServices Current { get; } = new();

        public IServiceCollection Services { get; } = new ServiceCollection();

        public void ConfigureServices(Action<IServiceCollection> configure) => configure(Services);
    }

    public sealed class XbimConfigurationBuilder(IServiceCollection services)
    {
        public IServiceCollection Services { get; } = services;
        public bool EsentModel { get; internal set; }
    }

    public static class XbimServiceCollectionExtensions
    {
        public static IServiceCollection AddXbimToolkit(this IServiceCollection services, Action<XbimConfigurationBuilder>? configure = null)
        {
            var builder = new XbimConfigurationBuilder(services);
            configure?.Invoke(builder);
            services.AddSingleton(builder);
            return services;
        }

        public static XbimConfigurationBuilder AddEsentModel(this XbimConfigurationBuilder builder)
        {
            builder.EsentModel = true;
            return builder;
        }
    }
}
