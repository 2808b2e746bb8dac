/*
 * Contracts of three services on ICrudAppService, which gives each of them get, paged list,
 * create, update and delete. The client service adds an unpaged list of all clients, a lookup by
 * device number, and a read and save of a client's setting; the read's signature allows null. Rail
 * clamp nodes are listed for a required client id and windproof nodes for an optional one.
 */
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Zalvotia.Ics.Gantry.Clients.Dtos;

namespace Zalvotia.Ics.Gantry.Clients;

/// <summary>
/// 钢丝绳夹座-客户端设备表 应用服务
/// </summary>
public interface IGantryClientAppService : ICrudAppService<GantryClientDto, Guid, PagedAndSortedResultRequestDto, CreateUpdateGantryClientDto, CreateUpdateGantryClientDto>
{
    Task<List<GantryClientDto>> GetAllListAsync();
    Task<GantryClientDto> GetByDeviceNoAsync(string deviceNo);
    Task<ClientSettingDto?> GetSettingAsync(Guid id);
    Task<ClientSettingDto> SaveSettingAsync(EditClientSettingDto input);
}

/// <summary>
/// 设备轨道夹持装置节点 应用服务
/// </summary>
public interface IGantryClientRailClampNodeAppService : ICrudAppService<GantryClientRailClampNodeDto, Guid, PagedAndSortedResultRequestDto, CreateUpdateGantryClientRailClampNodeDto, CreateUpdateGantryClientRailClampNodeDto>
{
    Task<ListResultDto<GantryClientRailClampNodeDto>> GetAllListAsync(Guid clientId);
}

/// <summary>
/// 钢丝绳夹座-防风节点配置 应用服务
/// </summary>
public interface IGantryClientWindproofNodeAppService : ICrudAppService<GantryClientWindproofNodeDto, Guid, GantryClientWindproofNodeRequestDto, CreateUpdateGantryClientWindproofNodeDto, CreateUpdateGantryClientWindproofNodeDto>
{
    /// <summary>
    /// Unlike the rail clamp list, the client id here is nullable.
    /// </summary>
    Task<ListResultDto<GantryClientWindproofNodeDto>> GetAllListAsync(Guid? clientId);
}
