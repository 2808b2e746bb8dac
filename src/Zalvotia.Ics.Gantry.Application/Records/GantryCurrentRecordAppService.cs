/*
 * Serves gantry current records, keyed by a string id, through the ABP CRUD pipeline. UpdateAsync
 * works as an upsert: it stamps the input with the server time, inserts a GantryRecord history row
 * for the device, then either creates or updates the current record. List queries only return
 * records whose Id appears among the device numbers that the client repository reports.
 */
using Zalvotia.Ics.Gantry.Records.Dtos;
using Microsoft.Extensions.Caching.Distributed;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;

namespace Zalvotia.Ics.Gantry.Records
{
    public class GantryCurrentRecordAppService : CrudAppService<
    GantryCurrentRecord, //The entity
    GantryCurrentRecordDto, //Used to show records
    string, //Primary key of the entity
    PagedAndSortedResultRequestDto, //Used for paging/sorting
    CreateUpdateGantryCurrentRecordDto, //Used to create/update a record
    CreateUpdateGantryCurrentRecordDto>,
        IGantryCurrentRecordAppService
    {
        /// <summary>
        /// Single reads and list reads both check this same permission name.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "Gantry.GantryRecord";
        protected override string GetListPolicyName { get; set; } = "Gantry.GantryRecord";

        private readonly IGantryCurrentRecordRepository _repository;
        //插入记录表
        private readonly IGantryRecordRepository _recordRepository;
        //客户端
        private readonly Clients.IGantryClientRepository _clientRepository;

        public GantryCurrentRecordAppService(
        IGantryCurrentRecordRepository repository
        , IGantryRecordRepository recordRepository
        , Clients.IGantryClientRepository clientRepository
        ) : base(repository)
        {
            _repository = repository;
            _recordRepository = recordRepository;
            _clientRepository = clientRepository;
        }

        public override async Task<GantryCurrentRecordDto> UpdateAsync(string id, CreateUpdateGantryCurrentRecordDto input)
        {
            //1、增加历史记录
            input.ServerTime = DateTime.Now;
            // The history row is mapped after ServerTime is set, so it carries the same timestamp
            // as the current record. It is inserted on every call, even before the current record
            // exists.
            var entity = ObjectMapper.Map<CreateUpdateGantryCurrentRecordDto, GantryRecord>(input);
            entity.DeviceNo = id;
            await _recordRepository.InsertAsync(entity);

            //2、如果是新增
            var curr = await _repository.FindAsync(id);
            if (curr == null)
                return await base.CreateAsync(input);

            //3、更新
            return await base.UpdateAsync(id, input);
        }

        protected async override Task<IQueryable<GantryCurrentRecord>> CreateFilteredQueryAsync(PagedAndSortedResultRequestDto input)
        {
            // If the client repository returns no device numbers, Contains matches nothing and the
            // list comes back empty.
            var deviceNoArr = await _clientRepository.GetAllDeviceNoArrayAsync();
            return (await base.CreateFilteredQueryAsync(input))
                .Where(x => deviceNoArr.Contains(x.Id));
        }
    }
}
