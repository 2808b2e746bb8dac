// Stand-in for the ABP framework's entities, local entity events and repositories on EF Core (Volo.Abp.Domain.*, Volo.Abp.EventBus, Volo.Abp.Linq, Volo.Abp.EntityFrameworkCore).
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Events;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.EventBus;
using Volo.Abp.Linq;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.Domain.Entities
{
    public abstract class Entity<TKey>
    {
        public virtual TKey Id { get; set; } = default!;
    }

    public class EntityNotFoundException(Type entityType, object? id) : Exception($"There is no {entityType.Name} {id}");
}

namespace Volo.Abp.Domain.Entities.Events
{
    public class EntityChangedEventData<TEntity>(TEntity entity)
    {
        public TEntity Entity { get; } = entity;
    }
}

namespace Volo.Abp.EventBus
{
    public interface ILocalEventHandler<in TEvent>
    {
        Task HandleEventAsync(TEvent eventData);
    }
}

namespace Volo.Abp.Linq
{
    public interface IAsyncQueryableExecuter
    {
        Task<List<T>> ToListAsync<T>(IQueryable<T> queryable);
        Task<T?> FirstOrDefaultAsync<T>(IQueryable<T> queryable);
        Task<int> CountAsync<T>(IQueryable<T> queryable);
    }

    public class EfCoreAsyncQueryableExecuter : IAsyncQueryableExecuter, ISingletonDependency
    {
        public Task<List<T>> ToListAsync<T>(IQueryable<T> queryable) => EntityFrameworkQueryableExtensions.ToListAsync(queryable);
        public Task<T?> FirstOrDefaultAsync<T>(IQueryable<T> queryable) => EntityFrameworkQueryableExtensions.FirstOrDefaultAsync(queryable)!;
        public Task<int> CountAsync<T>(IQueryable<T> queryable) => EntityFrameworkQueryableExtensions.CountAsync(queryable);
    }
}

namespace Volo.Abp.Domain.Repositories
{
    public interface IRepository<TEntity, TKey> where TEntity : Entity<TKey>
    {
        IAsyncQueryableExecuter AsyncExecuter { get; }
        Task<IQueryable<TEntity>> GetQueryableAsync();
        Task<TEntity?> FindAsync(TKey id);
        Task<TEntity?> FindAsync(Expression<Func<TEntity, bool>> predicate);
        Task<TEntity> GetAsync(TKey id);
        Task<List<TEntity>> GetListAsync();
        Task<bool> AnyAsync(Expression<Func<TEntity, bool>> predicate);
        Task<TEntity> InsertAsync(TEntity entity);
        Task<TEntity> UpdateAsync(TEntity entity);
        Task DeleteAsync(TEntity entity);
    }
}

namespace Volo.Abp.EntityFrameworkCore
{
    public abstract class EfCoreRepository<TDbContext, TEntity, TKey> : IRepository<TEntity, TKey>, ITransientDependency, IServiceProviderAccessor
        where TDbContext : DbContext
        where TEntity : Entity<TKey>
    {
        public IServiceProvider ServiceProvider { get; set; } = null!;
        protected TDbContext DbContext => ServiceProvider.GetRequiredService<TDbContext>();
        public IAsyncQueryableExecuter AsyncExecuter => ServiceProvider.GetRequiredService<IAsyncQueryableExecuter>();

        public Task<IQueryable<TEntity>> GetQueryableAsync()
        {
            IQueryable<TEntity> query = DbContext.Set<TEntity>();
            var dataFilter = ServiceProvider.GetRequiredService<IDataFilter>();
            if (typeof(IMultiTenant).IsAssignableFrom(typeof(TEntity)) && dataFilter.IsEnabled<IMultiTenant>())
            {
                var tenantId = ServiceProvider.GetRequiredService<ICurrentTenant>().Id;
                query = query.Where(x => EF.Property<Guid?>(x, nameof(IMultiTenant.TenantId)) == tenantId);
            }
            if (typeof(ISoftDelete).IsAssignableFrom(typeof(TEntity)) && dataFilter.IsEnabled<ISoftDelete>())
                query = query.Where(x => !EF.Property<bool>(x, nameof(ISoftDelete.IsDeleted)));
            return Task.FromResult(query);
        }

        public Task<TEntity?> FindAsync(TKey id)
        {
            var entity = Expression.Parameter(typeof(TEntity));
            return FindAsync(Expression.Lambda<Func<TEntity, bool>>(
                Expression.Equal(Expression.Property(entity, nameof(Entity<TKey>.Id)), Expression.Constant(id, typeof(TKey))), entity));
        }

        /// <summary>
        /// FirstOrDefaultAsync takes the first of several matches here. ABP's predicate FindAsync
        /// uses SingleOrDefaultAsync and throws when more than one entity matches.
        /// </summary>
        public async Task<TEntity?> FindAsync(Expression<Func<TEntity, bool>> predicate) => await (await GetQueryableAsync()).FirstOrDefaultAsync(predicate);

        public async Task<TEntity> GetAsync(TKey id) => await FindAsync(id) ?? throw new EntityNotFoundException(typeof(TEntity), id);

        public async Task<List<TEntity>> GetListAsync() => await (await GetQueryableAsync()).ToListAsync();

        public async Task<bool> AnyAsync(Expression<Func<TEntity, bool>> predicate) => await (await GetQueryableAsync()).AnyAsync(predicate);

        public Task<TEntity> InsertAsync(TEntity entity)
        {
            // New ids here are random Guid.NewGuid values. ABP takes them from its IGuidGenerator,
            // which is sequential by default.
            if (entity is Entity<Guid> { Id: var id } guidEntity && id == Guid.Empty) guidEntity.Id = Guid.NewGuid();
            return SaveAsync(entity, EntityState.Added);
        }

        public Task<TEntity> UpdateAsync(TEntity entity) => SaveAsync(entity, EntityState.Modified);

        public Task DeleteAsync(TEntity entity)
        {
            if (entity is ISoftDelete softDelete) softDelete.IsDeleted = true;
            return SaveAsync(entity, entity is ISoftDelete ? EntityState.Modified : EntityState.Deleted);
        }

        // the handlers run before the save, so that an exception of theirs stops it
        private async Task<TEntity> SaveAsync(TEntity entity, EntityState state)
        {
            foreach (var handler in ServiceProvider.GetServices<ILocalEventHandler<EntityChangedEventData<TEntity>>>())
                await handler.HandleEventAsync(new EntityChangedEventData<TEntity>(entity));
            DbContext.Entry(entity).State = state;
            // Every insert, update and delete is saved at once here. ABP's repository methods save
            // only with autoSave set to true or when the unit of work completes.
            await DbContext.SaveChangesAsync();
            return entity;
        }
    }
}
