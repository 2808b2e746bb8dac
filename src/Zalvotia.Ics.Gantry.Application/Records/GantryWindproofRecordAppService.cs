/*
 * Serves read-only queries over wind speed records. It narrows the list query by optional request
 * fields. After mapping, it fills client and node names on each DTO from in-memory lists of all
 * clients and all nodes. The same policy name guards both single and list reads.
 */
using Zalvotia.Ics.Gantry.Clients;
using Zalvotia.Ics.Gantry.Records.Dtos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Services;

namespace Zalvotia.Ics.Gantry.Records;

/// <summary>
/// 风速记录管理
/// </summary>
public class GantryWindproofRecordAppService(IGantryWindproofRecordRepository repository, IGantryClientRepository clientRepository, IGantryClientWindproofNodeRepository nodeRepository)
    : ReadOnlyAppService<GantryWindproofRecord, GantryWindproofRecordDto, Guid, GantryWindproofRecordRequestDto>(repository), IGantryWindproofRecordAppService
{
    private readonly IGantryWindproofRecordRepository _repository = repository;
    private readonly IGantryClientRepository _clientRepository = clientRepository;
    private readonly IGantryClientWindproofNodeRepository _nodeRepository = nodeRepository;

    protected override string GetPolicyName { get; set; } = "Gantry.GantryWindproofRecord";
    protected override string GetListPolicyName { get; set; } = "Gantry.GantryWindproofRecord";
    protected override async Task<IQueryable<GantryWindproofRecord>> CreateFilteredQueryAsync(GantryWindproofRecordRequestDto input)
    {
        // Each filter applies only when its input has a value. State acts as a minimum, so State 2
        // returns records with state 2 or higher. StartTime and EndTime are both inclusive.
        return (await base.CreateFilteredQueryAsync(input))
            .WhereIf(input.State.HasValue, x => x.State >= input.State)
            .WhereIf(input.NodeId.HasValue, x => x.Node == input.NodeId)
            .WhereIf(input.StartTime.HasValue, x => x.RecordTime >= input.StartTime)
            .WhereIf(input.EndTime.HasValue, x => x.RecordTime <= input.EndTime)
            .WhereIf(input.ClientId.HasValue, x => x.ClientId == input.ClientId)
        ;
    }


    protected override async Task<List<GantryWindproofRecordDto>> MapToGetListOutputDtosAsync(List<GantryWindproofRecord> entities)
    {
        // All clients and nodes are loaded once per page, and each DTO is then matched in memory
        // rather than queried one by one.
        var clients = await _clientRepository.GetListAsync();
        var nodes = await _nodeRepository.GetListAsync();
        var list = await base.MapToGetListOutputDtosAsync(entities);
        foreach (var dto in list)
        {
            var client = clients.FirstOrDefault(x => x.Id == dto.ClientId);
            // When no client matches, both ClientName and NodeName keep the values the base
            // mapping gave them.
            if (client != null)
            {
                dto.ClientName = client.Name;
                // A node is matched on both ClientId and Node number, so the same node number
                // under another client is not picked up.
                var node = nodes.FirstOrDefault(x => x.ClientId == dto.ClientId && x.Node == dto.Node);
                if (node != null)
                {
                    dto.NodeName = node.Name;
                }
            }
        }
        return list;
    }
}
