/*
 * Service contracts for device records. Current records get full CRUD keyed by a string, so create
 * takes the key in the input's Id. History, rail clamp and windproof records are read-only, with
 * get and a paged list only. The history service adds two report lists over the shared filter and
 * a device's latest record.
 */
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Zalvotia.Ics.Gantry.Records.Dtos;

namespace Zalvotia.Ics.Gantry.Records;

/// <summary>
/// 当前记录 应用服务
/// </summary>
public interface IGantryCurrentRecordAppService : ICrudAppService<GantryCurrentRecordDto, string, PagedAndSortedResultRequestDto, CreateUpdateGantryCurrentRecordDto, CreateUpdateGantryCurrentRecordDto>;

/// <summary>
/// 历史记录与报表 应用服务
/// </summary>
public interface IGantryRecordAppService : IReadOnlyAppService<GantryRecordDto, Guid, GantryRecordPagedAndSortedResultRequestDto>
{
    Task<List<GantryRecordWeightReportDto>> GetWeightReportListAsync(GantryRecordReportRequestDto input);
    Task<List<GantryRecordReportDto>> GetReportListAsync(GantryRecordReportRequestDto input);
    /// <summary>
    /// Returns the history DTO, not GantryCurrentRecordDto.
    /// </summary>
    Task<GantryRecordDto> GetCurrentAsync(string deviceNo);
}

/// <summary>
/// 轨道夹持装置记录 应用服务
/// </summary>
public interface IGantryRailClampRecordAppService : IReadOnlyAppService<GantryRailClampRecordDto, Guid, PagedAndSortedResultRequestDto>;

/// <summary>
/// 风速记录管理
/// </summary>
public interface IGantryWindproofRecordAppService : IReadOnlyAppService<GantryWindproofRecordDto, Guid, GantryWindproofRecordRequestDto>;
