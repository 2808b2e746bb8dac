// Stand-in for the ABP framework's core members that the module calls (Volo.Abp, Volo.Abp.MultiTenancy, Volo.Abp.Data, and its string and IQueryable extensions).
using System.Linq.Expressions;
using Microsoft.Extensions.Logging;
using Volo.Abp;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp
{
    public interface ISoftDelete
    {
        bool IsDeleted { get; set; }
    }

    public class UserFriendlyException(string message, LogLevel logLevel = LogLevel.Warning) : Exception(message)
    {
        public LogLevel LogLevel { get; } = logLevel;
    }

    public class DisposeAction(Action action) : IDisposable
    {
        public void Dispose() => action();
    }
}

namespace Volo.Abp.MultiTenancy
{
    public interface IMultiTenant
    {
        Guid? TenantId { get; set; }
    }

    public interface ICurrentTenant
    {
        Guid? Id { get; }
        IDisposable Change(Guid? id);
    }

    public class CurrentTenant : ICurrentTenant, IScopedDependency
    {
        /// <summary>
        /// Here the tenant lives only in this scoped instance. ABP keeps it in an async-local
        /// accessor, so a change follows the async flow rather than the DI scope.
        /// </summary>
        public Guid? Id { get; private set; }

        public IDisposable Change(Guid? id)
        {
            var previous = Id;
            Id = id;
            return new DisposeAction(() => Id = previous);
        }
    }
}

namespace Volo.Abp.Data
{
    public interface IDataFilter
    {
        IDisposable Disable<TFilter>() where TFilter : class;
        bool IsEnabled<TFilter>() where TFilter : class;
    }

    public class DataFilter : IDataFilter, IScopedDependency
    {
        private readonly HashSet<Type> _disabled = [];

        public IDisposable Disable<TFilter>() where TFilter : class
        {
            var disabledHere = _disabled.Add(typeof(TFilter));
            return new DisposeAction(() => { if (disabledHere) _disabled.Remove(typeof(TFilter)); });
        }

        public bool IsEnabled<TFilter>() where TFilter : class => !_disabled.Contains(typeof(TFilter));
    }
}

namespace System
{
    public static class AbpStringExtensions
    {
        public static bool IsNullOrWhiteSpace(this string? str) => string.IsNullOrWhiteSpace(str);
    }
}

namespace System.Linq
{
    public static class AbpQueryableExtensions
    {
        public static IQueryable<T> WhereIf<T>(this IQueryable<T> query, bool condition, Expression<Func<T, bool>> predicate)
            => condition ? query.Where(predicate) : query;
    }
}
