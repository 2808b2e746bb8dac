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

        public void AddMaps<TModule>(bool validate = false) => Assemblies.Add(typeof(TModule).Assembly);
    }

    /// <summary>Maps with AutoMapper, with the profiles of the assemblies added to AbpAutoMapperOptions.</summary>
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
        public AutoEntityDistributedEventSelectorList AutoEventSelectors { get; } = [];
        public EtoMappingDictionary EtoMappings { get; } = [];
    }

    /// <summary>The entity types whose changes are published on the host's distributed event bus.</summary>
    public class AutoEntityDistributedEventSelectorList : List<Type>
    {
        public void Add<TEntity>() => Add(typeof(TEntity));
    }

    /// <summary>The event transfer object that stands for each entity type on the bus.</summary>
    public class EtoMappingDictionary : Dictionary<Type, Type>
    {
        public void Add<TEntity, TEto>() => this[typeof(TEntity)] = typeof(TEto);
    }
}
