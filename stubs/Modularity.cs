// Stand-in for the ABP framework's modules, start-up and conventional registration (Volo.Abp.Modularity, Volo.Abp.DependencyInjection).
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.DependencyInjection
{
    public interface ITransientDependency;
    public interface IScopedDependency;
    public interface ISingletonDependency;

    public interface IServiceProviderAccessor
    {
        IServiceProvider ServiceProvider { get; set; }
    }
}

namespace Volo.Abp.Modularity
{
    public class DependsOnAttribute(params Type[] dependedTypes) : Attribute
    {
        public Type[] DependedTypes { get; } = dependedTypes;
    }

    public class ServiceConfigurationContext(IServiceCollection services)
    {
        public IServiceCollection Services { get; } = services;
    }

    public abstract class AbpModule
    {
        internal ServiceConfigurationContext ServiceConfigurationContext { get; set; } = null!;

        public virtual void ConfigureServices(ServiceConfigurationContext context) { }

        protected void Configure<TOptions>(Action<TOptions> configureOptions) where TOptions : class
            => ServiceConfigurationContext.Services.Configure(configureOptions);
    }

    public static class AbpApplicationFactory
    {
        public static IServiceProvider Create<TStartupModule>(IServiceCollection services) where TStartupModule : AbpModule
        {
            Visit(typeof(TStartupModule), services, [], []);
            return services.BuildServiceProvider();
        }

        /// <summary>
        /// Only ConfigureServices runs for each module; ABP also calls PreConfigureServices and
        /// PostConfigureServices on every module.
        /// </summary>
        private static void Visit(Type moduleType, IServiceCollection services, HashSet<Type> modules, HashSet<Assembly> assemblies)
        {
            if (!modules.Add(moduleType)) return;
            foreach (var dependency in moduleType.GetCustomAttributes<DependsOnAttribute>().SelectMany(x => x.DependedTypes))
                Visit(dependency, services, modules, assemblies);
            if (assemblies.Add(moduleType.Assembly)) RegisterAssembly(services, moduleType.Assembly);
            var module = (AbpModule)Activator.CreateInstance(moduleType)!;
            module.ServiceConfigurationContext = new ServiceConfigurationContext(services);
            module.ConfigureServices(module.ServiceConfigurationContext);
        }

        private static void RegisterAssembly(IServiceCollection services, Assembly assembly)
        {
            foreach (var type in assembly.GetTypes().Where(x => x is { IsClass: true, IsAbstract: false, ContainsGenericParameters: false }))
            {
                ServiceLifetime? lifetime = typeof(ISingletonDependency).IsAssignableFrom(type) ? ServiceLifetime.Singleton
                    : typeof(IScopedDependency).IsAssignableFrom(type) ? ServiceLifetime.Scoped
                    : typeof(ITransientDependency).IsAssignableFrom(type) ? ServiceLifetime.Transient : null;
                if (lifetime is not { } serviceLifetime) continue;
                services.Add(new ServiceDescriptor(type, provider =>
                {
                    var service = ActivatorUtilities.CreateInstance(provider, type);
                    if (service is IServiceProviderAccessor accessor) accessor.ServiceProvider = provider;
                    return service;
                }, serviceLifetime));
                // Every interface the class implements is mapped to the class's own registration,
                // so all of them share one instance per lifetime; ABP by default exposes only the
                // class itself and the interfaces that match its name by convention.
                foreach (var serviceType in type.GetInterfaces())
                    services.Add(new ServiceDescriptor(serviceType, provider => provider.GetRequiredService(type), serviceLifetime));
            }
        }
    }
}
