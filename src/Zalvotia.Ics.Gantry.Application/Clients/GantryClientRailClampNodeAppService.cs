/*
 * Serves the rail clamp node records of client devices through the standard CRUD operations, each
 * guarded by one of the permission names below. It also lists every node that belongs to one
 * client.
 */
using Zalvotia.Ics.Gantry.Clients.Dtos;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;


namespace Zalvotia.Ics.Gantry.Clients
{
/// <summary>
/// 设备轨道夹持装置节点 应用服务
/// </summary>
public class GantryClientRailClampNodeAppService : CrudAppService<GantryClientRailClampNode, GantryClientRailClampNodeDto, Guid, PagedAndSortedResultRequestDto, CreateUpdateGantryClientRailClampNodeDto, CreateUpdateGantryClientRailClampNodeDto>, IGantryClientRailClampNodeAppService
{
private readonly IGantryClientRailClampNodeRepository _repository;
protected override string GetPolicyName { get; set; } = "Gantry.GantryClientRailClampNode";
protected override string GetListPolicyName { get; set; } = "Gantry.GantryClientRailClampNode";
protected override string CreatePolicyName { get; set; } = "Gantry.GantryClientRailClampNode.Create";
protected override string UpdatePolicyName { get; set; } = "Gantry.GantryClientRailClampNode.Update";
protected override string DeletePolicyName { get; set; } = "Gantry.GantryClientRailClampNode.Delete";

public GantryClientRailClampNodeAppService(IGantryClientRailClampNodeRepository repository)
 : base(repository)
 { 
 _repository = repository; 

 }

 /// <summary>
 /// Returns all nodes whose ClientId equals the given id, unpaged and with no sorting applied, so
 /// the order is whatever the store returns. An id with no nodes gives an empty list.
 /// </summary>
 public virtual async Task<ListResultDto<GantryClientRailClampNodeDto>> GetAllListAsync(Guid clientId)
 {
 var devices = await _repository.AsyncExecuter.ToListAsync(
 (await _repository.GetQueryableAsync()).Where(x => x.ClientId == clientId)
 );
 return new ListResultDto<GantryClientRailClampNodeDto>(
 await MapToGetListOutputDtosAsync(devices)
 );
 }
}
}
