/*
 * Serves the client device records through the standard CRUD operations, each guarded by one of
 * the permission names below. It adds an unpaged list sorted by Index and a lookup by device
 * number. Per-client settings are kept only in the distributed cache, keyed by client id, not in
 * the repository. SaveSettingAsync writes an entry that lasts one day and GetSettingAsync reads it
 * back, so a read gives nothing before any save or after the entry has expired.
 */
using Zalvotia.Ics.Gantry.Clients.Dtos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Caching;

namespace Zalvotia.Ics.Gantry.Clients
{

    /// <summary>
    /// 钢丝绳夹座-客户端设备表 应用服务
    /// </summary>
    public class GantryClientAppService : CrudAppService<GantryClient, GantryClientDto, Guid, PagedAndSortedResultRequestDto, CreateUpdateGantryClientDto, CreateUpdateGantryClientDto>, IGantryClientAppService
    {
        private readonly IGantryClientRepository _repository;
        private readonly IDistributedCache<ClientSettingDto, Guid> _settingCache;

        /// <summary>
        /// The base CRUD methods check these permission names. Reads share one name, while create,
        /// update and delete each need their own.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "Gantry.GantryClient";
        protected override string GetListPolicyName { get; set; } = "Gantry.GantryClient";
        protected override string CreatePolicyName { get; set; } = "Gantry.GantryClient.Create";
        protected override string UpdatePolicyName { get; set; } = "Gantry.GantryClient.Update";
        protected override string DeletePolicyName { get; set; } = "Gantry.GantryClient.Delete";

        public GantryClientAppService(IGantryClientRepository repository, IDistributedCache<ClientSettingDto, Guid> settingCache)
            : base(repository)
        { 
            _repository = repository;
            _settingCache = settingCache;
        }

        protected override IQueryable<GantryClient> ApplyDefaultSorting(IQueryable<GantryClient> query) {
            // Ordering by Index after the base default makes Index the primary sort key, so lists
            // come out in ascending Index order.
            return base.ApplyDefaultSorting(query).OrderBy(x=>x.Index);
        }

        public virtual async Task<List<GantryClientDto>> GetAllListAsync()
        {
            var query = (await _repository.GetQueryableAsync());
            query = ApplyDefaultSorting(query);
            // Loads every device with no paging, so the result grows with the table.
            var devices = await _repository.AsyncExecuter.ToListAsync(query);
            return await MapToGetListOutputDtosAsync(devices);
        }

        public virtual async Task<GantryClientDto> GetByDeviceNoAsync(string deviceNo)
        {
            // FindAsync yields null when no device has this number.
            var device = await _repository.FindAsync(x => x.DeviceNo == deviceNo);
            return await MapToGetOutputDtoAsync(device);
        }

        /// <summary>
        /// 根据设备端id获取设备端配置
        /// </summary>
        /// <param name="id">钢丝绳夹座-客户端设备表ID</param>
        /// <returns></returns>
        public virtual async Task<ClientSettingDto?> GetSettingAsync(Guid id)
        {
            return await _settingCache.GetAsync(id);
        }

        /// <summary>
        /// 保存设备端配置
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<ClientSettingDto> SaveSettingAsync(EditClientSettingDto input)
        {
            // Only ClientId and MainWeight go into the cached settings.
            var cache = new ClientSettingDto
            {
                ClientId = input.ClientId,
                MainWeight = input.MainWeight,
            };
            // Overwrites any earlier entry for this client. The entry is dropped one day after the
            // save, however often it is read in between.
            await _settingCache.SetAsync(input.ClientId, cache, new Microsoft.Extensions.Caching.Distributed.DistributedCacheEntryOptions { 
                AbsoluteExpirationRelativeToNow = TimeSpan.FromDays(1)
            });
            return cache;
        }
    }
}
