// Stand-in for the ABP framework's application layer (Volo.Abp.Application.*) and the host's sign-in and permission store (Volo.Abp.Authorization).
using System.Linq.Dynamic.Core;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Authorization;
using Volo.Abp.Caching;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Linq;
using Volo.Abp.Modularity;
using Volo.Abp.MultiTenancy;
using Volo.Abp.ObjectMapping;

namespace Volo.Abp.Authorization
{
    public class AbpAuthorizationException(string message) : Exception(message);

    // the host's sign-in and permission store: the policy names granted to the current user, filled by the host
    public class GrantedPolicies : ISingletonDependency
    {
        public HashSet<string> Names { get; } = [];
    }
}

namespace Volo.Abp.Application
{
    public class AbpDddApplicationModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddLogging().AddLocalization().AddDistributedMemoryCache();
            context.Services.AddSingleton(typeof(IDistributedCache<>), typeof(DistributedCache<>));
            context.Services.AddSingleton(typeof(IDistributedCache<,>), typeof(DistributedCache<,>));
        }
    }
}

namespace Volo.Abp.Application.Dtos
{
    public class EntityDto<TKey>
    {
        public TKey Id { get; set; } = default!;
    }

    public class PagedAndSortedResultRequestDto
    {
        public int SkipCount { get; set; }
        /// <summary>
        /// No range is checked here. ABP's request validation, by contrast, rejects a
        /// MaxResultCount below 1 or above its configured maximum.
        /// </summary>
        public int MaxResultCount { get; set; } = 10;
        public string? Sorting { get; set; }
    }

    public class ListResultDto<T>(IReadOnlyList<T> items)
    {
        public IReadOnlyList<T> Items { get; set; } = items;
    }

    public class PagedResultDto<T>(long totalCount, IReadOnlyList<T> items) : ListResultDto<T>(items)
    {
        public long TotalCount { get; set; } = totalCount;
    }
}

namespace Volo.Abp.Application.Services
{
    public interface IApplicationService;

    public interface IReadOnlyAppService<TGetOutputDto, in TKey, in TGetListInput> : IApplicationService
    {
        Task<TGetOutputDto> GetAsync(TKey id);
        Task<PagedResultDto<TGetOutputDto>> GetListAsync(TGetListInput input);
    }

    public interface ICrudAppService<TGetOutputDto, in TKey, in TGetListInput, in TCreateInput, in TUpdateInput> : IReadOnlyAppService<TGetOutputDto, TKey, TGetListInput>
    {
        Task<TGetOutputDto> CreateAsync(TCreateInput input);
        Task<TGetOutputDto> UpdateAsync(TKey id, TUpdateInput input);
        Task DeleteAsync(TKey id);
    }

    public abstract class ApplicationService : IApplicationService, ITransientDependency, IServiceProviderAccessor
    {
        public IServiceProvider ServiceProvider { get; set; } = null!;
        protected IObjectMapper ObjectMapper => ServiceProvider.GetRequiredService<IObjectMapper>();
        protected IAsyncQueryableExecuter AsyncExecuter => ServiceProvider.GetRequiredService<IAsyncQueryableExecuter>();
        protected ICurrentTenant CurrentTenant => ServiceProvider.GetRequiredService<ICurrentTenant>();
        protected Type? LocalizationResource { get; set; }
        protected Type? ObjectMapperContext { get; set; }

        protected void CheckPolicy(string? policyName)
        {
            if (!string.IsNullOrEmpty(policyName) && !ServiceProvider.GetRequiredService<GrantedPolicies>().Names.Contains(policyName))
                throw new AbpAuthorizationException($"{policyName} is not granted");
        }
    }

    public abstract class ReadOnlyAppService<TEntity, TGetOutputDto, TKey, TGetListInput>(IRepository<TEntity, TKey> repository)
        : ApplicationService, IReadOnlyAppService<TGetOutputDto, TKey, TGetListInput>
        where TEntity : Entity<TKey>
        where TGetListInput : PagedAndSortedResultRequestDto
    {
        protected IRepository<TEntity, TKey> Repository { get; } = repository;
        protected virtual string? GetPolicyName { get; set; }
        protected virtual string? GetListPolicyName { get; set; }

        public virtual async Task<TGetOutputDto> GetAsync(TKey id)
        {
            CheckPolicy(GetPolicyName);
            return await MapToGetOutputDtoAsync(await Repository.GetAsync(id));
        }

        public virtual async Task<PagedResultDto<TGetOutputDto>> GetListAsync(TGetListInput input)
        {
            CheckPolicy(GetListPolicyName);
            var query = await CreateFilteredQueryAsync(input);
            var totalCount = await AsyncExecuter.CountAsync(query);
            query = input.Sorting.IsNullOrWhiteSpace() ? ApplyDefaultSorting(query) : query.OrderBy(input.Sorting!);
            var entities = await AsyncExecuter.ToListAsync(query.Skip(input.SkipCount).Take(input.MaxResultCount));
            return new PagedResultDto<TGetOutputDto>(totalCount, await MapToGetListOutputDtosAsync(entities));
        }

        protected virtual Task<IQueryable<TEntity>> CreateFilteredQueryAsync(TGetListInput input) => Repository.GetQueryableAsync();

        protected virtual IQueryable<TEntity> ApplyDefaultSorting(IQueryable<TEntity> query) => query.OrderBy(x => x.Id);

        protected virtual Task<TGetOutputDto> MapToGetOutputDtoAsync(TEntity entity) => Task.FromResult(ObjectMapper.Map<TEntity, TGetOutputDto>(entity));

        protected virtual Task<List<TGetOutputDto>> MapToGetListOutputDtosAsync(List<TEntity> entities)
            => Task.FromResult(entities.Select(ObjectMapper.Map<TEntity, TGetOutputDto>).ToList());
    }

    public abstract class CrudAppService<TEntity, TGetOutputDto, TKey, TGetListInput, TCreateInput, TUpdateInput>(IRepository<TEntity, TKey> repository)
        : ReadOnlyAppService<TEntity, TGetOutputDto, TKey, TGetListInput>(repository), ICrudAppService<TGetOutputDto, TKey, TGetListInput, TCreateInput, TUpdateInput>
        where TEntity : Entity<TKey>
        where TGetListInput : PagedAndSortedResultRequestDto
    {
        protected virtual string? CreatePolicyName { get; set; }
        protected virtual string? UpdatePolicyName { get; set; }
        protected virtual string? DeletePolicyName { get; set; }

        public virtual async Task<TGetOutputDto> CreateAsync(TCreateInput input)
        {
            CheckPolicy(CreatePolicyName);
            var entity = ObjectMapper.Map<TCreateInput, TEntity>(input);
            if (entity is IMultiTenant multiTenant) multiTenant.TenantId = CurrentTenant.Id;
            await Repository.InsertAsync(entity);
            return await MapToGetOutputDtoAsync(entity);
        }

        public virtual async Task<TGetOutputDto> UpdateAsync(TKey id, TUpdateInput input)
        {
            CheckPolicy(UpdatePolicyName);
            var entity = await Repository.GetAsync(id);
            ObjectMapper.Map(input, entity);
            entity.Id = id;
            await Repository.UpdateAsync(entity);
            return await MapToGetOutputDtoAsync(entity);
        }

        /// <summary>
        /// Here a missing id throws EntityNotFoundException through GetAsync. ABP deletes by id
        /// through the repository, which returns quietly when the entity is not found.
        /// </summary>
        public virtual async Task DeleteAsync(TKey id)
        {
            CheckPolicy(DeletePolicyName);
            await Repository.DeleteAsync(await Repository.GetAsync(id));
        }
    }
}
