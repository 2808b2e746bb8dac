/*
 * Serves read-only access to gantry records, with every list and report query narrowed by the same
 * filter: a wind-speed cap, device, and date and time windows. Paged lists go through the base
 * service, and each resulting DTO gets a client name by matching device numbers. The two report
 * methods load the filtered records into memory and walk the requested span in one-minute steps.
 * They emit one row per minute holding the per-minute maximums, so minutes without data still
 * appear with default values. Single current readings come from the repository cache per device.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using Zalvotia.Ics.Gantry.Records.Dtos;
using Volo.Abp.Caching;
using Microsoft.Extensions.Caching.Distributed;
using AutoMapper;
using Zalvotia.Ics.Gantry.Clients;
using Volo.Abp.Application.Services;
using Volo.Abp.ObjectMapping;

namespace Zalvotia.Ics.Gantry.Records
{

    public class GantryRecordAppService : ReadOnlyAppService<GantryRecord, GantryRecordDto, Guid, GantryRecordPagedAndSortedResultRequestDto>, IGantryRecordAppService
    {
        /// <summary>
        /// Single reads and list reads require the same permission name.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "Gantry.GantryRecord";
        protected override string GetListPolicyName { get; set; } = "Gantry.GantryRecord";


        private readonly IGantryRecordRepository _repository;
        private readonly IGantryClientRepository _clientRepository;
        public GantryRecordAppService(IGantryRecordRepository repository, IGantryClientRepository clientRepository) : base(repository)
        {
            _repository = repository;
            _clientRepository = clientRepository;
        }


        protected override async Task<IQueryable<GantryRecord>> CreateFilteredQueryAsync(GantryRecordPagedAndSortedResultRequestDto input)
        {

            // Extra filtering is layered onto the base query before the base service applies
            // sorting and paging, so page counts reflect the filter.
            var query = await base.CreateFilteredQueryAsync(input);
            return await ApplyFilteredAsync(query, input);
        }

        protected override async Task<List<GantryRecordDto>> MapToGetListOutputDtosAsync(List<GantryRecord> entities)
        {
            var dtos = await base.MapToGetListOutputDtosAsync(entities);

            // All clients are loaded once per call, and each DTO takes the first client with the
            // same DeviceNo. DTOs with no match keep whatever ClientName mapping produced.
            var clients = await _clientRepository.GetListAsync();
            foreach (var dto in dtos)
            {
                var client = clients.FirstOrDefault(x => x.DeviceNo == dto.DeviceNo);
                if (client != null)
                {
                    dto.ClientName = client.Name;
                }
            }
            return dtos;
        }

        /// <summary>
        /// Shared by the paged list and both reports, so any change here alters all three.
        /// </summary>
        protected virtual async Task<IQueryable<GantryRecord>> ApplyFilteredAsync(
               IQueryable<GantryRecord> query, 
               IGantryRecordReportFilterDto input)
        {
            // The input is mutated here: a given ClientId replaces any supplied DeviceNo with that
            // client's number. The ABP GetAsync throws if the client does not exist.
            if (input.ClientId.HasValue)
            {

                var client = await _clientRepository.GetAsync(input.ClientId.Value);
                input.DeviceNo = client.DeviceNo;


            }
            // The wind-speed cap is always applied. The EndDate bound is exclusive at the
            // following day, so records anywhere on the end day are kept. StartTime and EndTime
            // are inclusive, and when both pairs are set the narrower bound wins.
            return query
           .Where(x=>x.WindSpeed <= 20)
           .WhereIf(!input.DeviceNo.IsNullOrWhiteSpace(), x => x.DeviceNo == input.DeviceNo)
           .WhereIf(input.BeginDate.HasValue, x => x.ClientTime >= input.BeginDate)
           .WhereIf(input.EndDate.HasValue, x => x.ClientTime < input.EndDate.Value.AddDays(1))
           .WhereIf(input.StartTime.HasValue, x => x.ClientTime >= input.StartTime)
           .WhereIf(input.EndTime.HasValue, x => x.ClientTime <= input.EndTime);
        }

        public virtual async Task<List<GantryRecordWeightReportDto>> GetWeightReportListAsync(GantryRecordReportRequestDto input)
        {
            IQueryable<GantryRecord> query = await _repository.GetQueryableAsync();

            query = await ApplyFilteredAsync(query, input);

            IQueryable<GantryRecordWeightReportDto> dataQuery = query.Select(x => new GantryRecordWeightReportDto
            {
                Time = x.ClientTime,
                MainWeight = x.MainWeight,
                AuxWeight = x.AuxWeight,
            });

            var datas = await _repository.AsyncExecuter.ToListAsync(dataQuery);
            var result = new List<GantryRecordWeightReportDto>();
            if (datas != null && datas.Count > 0)
            {
                TimeSpan diffTime = TimeSpan.FromMinutes(1);
                // Requires StartTime or BeginDate once any data was found; otherwise Value throws.
                // StartTime takes priority over BeginDate, and EndTime over EndDate plus one day.
                DateTime tempTime = input.StartTime.HasValue ? input.StartTime.Value : input.BeginDate.Value;
                DateTime endTime = input.EndTime.HasValue ? input.EndTime.Value : input.EndDate.Value.AddDays(1);


                // Buckets are half-open one-minute intervals. For example, 10:00 to 10:03 yields
                // rows at 10:00, 10:01 and 10:02. Each bucket rescans the full list, so cost grows
                // with minutes times records.
                while (tempTime < endTime)
                {
                    var tempDatas = datas.Where(x => x.Time >= tempTime && x.Time < tempTime.Add(diffTime)).ToList();
                    var record = new GantryRecordWeightReportDto();
                    record.Time = tempTime;
                    if (tempDatas != null && tempDatas.Count > 0)
                    {
                        // Keeps one decimal: a maximum of 12.34 becomes 123.4, which rounds to 123
                        // and then 12.3. Convert.ToInt32 rounds half to even and throws on values
                        // beyond the int range.
                        record.MainWeight = (Convert.ToInt32(tempDatas.Max(x => x.MainWeight) * 10)) / 10.0;
                        record.AuxWeight = (Convert.ToInt32(tempDatas.Max(x => x.AuxWeight) * 10)) / 10.0;
                    }
                    result.Add(record);
                    tempTime = tempTime.Add(diffTime);
                }
            }

            return result;
        }

        public virtual async Task<List<GantryRecordReportDto>> GetReportListAsync(GantryRecordReportRequestDto input)
        {
            IQueryable<GantryRecord> query = await _repository.GetQueryableAsync();

            query = await ApplyFilteredAsync(query, input);

            // Whole entities are loaded here, unlike the weight report's projection, because
            // heights are needed too.
            var datas = await _repository.AsyncExecuter.ToListAsync(query);
            var result = new List<GantryRecordReportDto>();
            if (datas != null && datas.Count > 0)
            {
                TimeSpan diffTime = TimeSpan.FromMinutes(1);
                DateTime tempTime = input.StartTime.HasValue ? input.StartTime.Value : input.BeginDate.Value;
                DateTime endTime = input.EndTime.HasValue ? input.EndTime.Value : input.EndDate.Value.AddDays(1);


                while (tempTime < endTime)
                {
                    // Filters on ClientTime, the same field the shared filter and the weight
                    // report use.
                    var tempDatas = datas.Where(x => x.ClientTime >= tempTime && x.ClientTime < tempTime.Add(diffTime)).ToList();
                    var record = new GantryRecordReportDto();
                    record.Time = tempTime;
                    if (tempDatas != null && tempDatas.Count > 0)
                    {
                        record.MainWeight = FormatFloat1(tempDatas.Max(x => x.MainWeight));
                        record.AuxWeight = FormatFloat1(tempDatas.Max(x => x.AuxWeight));
                        record.MainHeight = FormatFloat1(tempDatas.Max(x => x.MainHeight));
                        record.AuxHeight = FormatFloat1(tempDatas.Max(x => x.AuxHeight));
                    }
                    result.Add(record);
                    tempTime = tempTime.Add(diffTime);
                }
            }

            return result;
        }
        /// <summary>
        /// Same one-decimal rounding as the weight report, for example 7.86 becomes 78.6, then 79,
        /// then 7.9.
        /// </summary>
        double FormatFloat1(double v)
        {
            return (Convert.ToInt32(v * 10)) / 10.0;
        }


        public virtual async Task<GantryRecordDto> GetCurrentAsync(string deviceNo)
        {
            // When nothing is cached for the device, an empty DTO is returned instead of null.
            var item = await _repository.GetCacheAsync(deviceNo);
            if (item != null)
            {
                return ObjectMapper.Map<GantryRecord, GantryRecordDto>(item);
            }
            return new GantryRecordDto();
        }
    }
}
