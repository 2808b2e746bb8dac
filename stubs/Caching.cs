// Stand-in for the ABP framework's typed distributed cache (Volo.Abp.Caching), over Microsoft's IDistributedCache with items kept as JSON.
using System.Text.Json;
using Microsoft.Extensions.Caching.Distributed;

namespace Volo.Abp.Caching;

public interface IDistributedCache<TCacheItem, TCacheKey> where TCacheItem : class
{
    Task<TCacheItem?> GetAsync(TCacheKey key);
    Task SetAsync(TCacheKey key, TCacheItem value, DistributedCacheEntryOptions? options = null);
    Task RemoveAsync(TCacheKey key);
}

public interface IDistributedCache<TCacheItem> : IDistributedCache<TCacheItem, string> where TCacheItem : class;

public class DistributedCache<TCacheItem, TCacheKey>(IDistributedCache cache) : IDistributedCache<TCacheItem, TCacheKey> where TCacheItem : class
{
    private static string NormalizeKey(TCacheKey key) => $"{typeof(TCacheItem).FullName}:{key}";

    public async Task<TCacheItem?> GetAsync(TCacheKey key)
    {
        var bytes = await cache.GetAsync(NormalizeKey(key));
        return bytes is null ? null : JsonSerializer.Deserialize<TCacheItem>(bytes);
    }

    /// <summary>
    /// With no options, this stub stores the entry with no expiry; ABP instead applies the default
    /// entry options it has configured for the cache.
    /// </summary>
    public Task SetAsync(TCacheKey key, TCacheItem value, DistributedCacheEntryOptions? options = null)
        => cache.SetAsync(NormalizeKey(key), JsonSerializer.SerializeToUtf8Bytes(value), options ?? new DistributedCacheEntryOptions());

    public Task RemoveAsync(TCacheKey key) => cache.RemoveAsync(NormalizeKey(key));
}

public class DistributedCache<TCacheItem>(IDistributedCache cache) : DistributedCache<TCacheItem, string>(cache), IDistributedCache<TCacheItem> where TCacheItem : class;
