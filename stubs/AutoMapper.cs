// Stand-in for the ABP framework's object mapping on AutoMapper (Volo.Abp.ObjectMapping, Volo.Abp.AutoMapper) and its distributed entity event options (options only: the distributed event bus is the host's).
using System.Reflection;
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.Modularity;
using Volo.Abp.ObjectMapping;

namespace Volo.Abp.ObjectMapping
{
    public interface IObjectMapper
    {
        TDestination Map<TSource, TDestination>(TSource source);
        TDestination Map<TSource, TDestination>(TSource source, TDestination destination);
    }
}

namespace Volo.Abp.AutoMapper
{
    public class AbpAutoMapperModule : AbpModule;

    public class AbpAutoMapperOptions
    {
        public List<Assembly> Assemblies { get; } = [];

        /// <summary>
        /// The validate flag is ignored here. ABP, when the flag is true, checks the module's
        /// mapping configuration at startup.
        /// </summary>
        public void AddMaps<TModule>(bool validate = false) => Assemblies.Add(typeof(TModule).Assembly);
    }

    public class AutoMapperObjectMapper(IOptions<AbpAutoMapperOptions> options) : IObjectMapper
    {
        private readonly IMapper _mapper = new MapperConfiguration(x => x.AddMaps(options.Value.Assemblies)).CreateMapper();

        public TDestination Map<TSource, TDestination>(TSource source) => _mapper.Map<TSource, TDestination>(source);

        public TDestination Map<TSource, TDestination>(TSource source, TDestination destination) => _mapper.Map(source, destination);
    }

    public static class AbpAutoMapperServiceCollectionExtensions
    {
        public static IServiceCollection AddAutoMapperObjectMapper<TContext>(this IServiceCollection services)
            => services.AddSingleton<IObjectMapper, AutoMapperObjectMapper>();
    }
}

namespace Volo.Abp.Domain.Entities.Events.Distributed
{
    public class AbpDistributedEntityEventOptions
    {
        public List<Type> AutoEventSelectors { get; } = [];
        public Dictionary<Type, Type> EtoMappings { get; } = [];
    }

    public static class AbpDistributedEntityEventOptionsExtensions
    {
        public static void Add<TEntity>(this List<Type> selectors) => selectors.Add(typeof(TEntity));
        public static void Add<TEntity, TEto>(this Dictionary<Type, Type> mappings) => mappings[typeof(TEntity)] = typeof(TEto);
    }
}
