/*
 * CRUD contract for face recognition records, plus GetCurrentAsync, which gives one record for a
 * device number instead of a list.
 */
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Zalvotia.Ics.Gantry.Faces.Dtos;

namespace Zalvotia.Ics.Gantry.Faces;

/// <summary>
/// 人脸识别记录 应用服务
/// </summary>
public interface IGantryFaceRecordAppService : ICrudAppService<GantryFaceRecordDto, Guid, PagedAndSortedResultRequestDto, CreateUpdateGantryFaceRecordDto, CreateUpdateGantryFaceRecordDto>
{
    Task<GantryFaceRecordDto> GetCurrentAsync(string deviceNo);
}
