using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Zalvotia.Ics.Gantry.Faces.Dtos;

namespace Zalvotia.Ics.Gantry.Faces;

/// <summary>
/// 人脸识别记录 应用服务
/// </summary>
public interface IGantryFaceRecordAppService : ICrudAppService<GantryFaceRecordDto, Guid, PagedAndSortedResultRequestDto, CreateUpdateGantryFaceRecordDto, CreateUpdateGantryFaceRecordDto>
{
    /// <summary>
    /// 设备驾驶室人脸设备的最新记录
    /// </summary>
    Task<GantryFaceRecordDto> GetCurrentAsync(string deviceNo);
}
