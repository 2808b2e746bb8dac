/*
 * Serves gantry rail clamp records as read-only data. Before each list is returned, it fills in
 * readable client and node names. Both lookup tables are loaded in full once per list call, and
 * each DTO is matched to them in memory by id.
 */
using Zalvotia.Ics.Gantry.Records.Dtos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.ObjectMapping;
using Zalvotia.Ics.Gantry.Clients;

namespace Zalvotia.Ics.Gantry.Records
{
    public class GantryRailClampRecordAppService : ReadOnlyAppService<
    GantryRailClampRecord, //The entity
    GantryRailClampRecordDto, //Used to show records
    Guid, //Primary key of the entity
    PagedAndSortedResultRequestDto //Used for paging/sorting
        >,
        IGantryRailClampRecordAppService
    {
        /// <summary>
        /// Single reads and list reads both check this same permission name.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "Gantry.GantryRailClampRecord";
        protected override string GetListPolicyName { get; set; } = "Gantry.GantryRailClampRecord";

        private readonly IGantryRailClampRecordRepository _repository;
        private readonly IGantryClientRepository _clientRepository;
        private readonly IGantryClientRailClampNodeRepository _nodeRepository;

        public GantryRailClampRecordAppService(
        IGantryRailClampRecordRepository repository,
        IGantryClientRepository clientRepository,
        IGantryClientRailClampNodeRepository nodeRepository
        ) : base(repository)
        {
            _repository = repository;
            _clientRepository = clientRepository;
            _nodeRepository = nodeRepository;
        }

        protected override async Task<List<GantryRailClampRecordDto>> MapToGetListOutputDtosAsync(List<GantryRailClampRecord> entities)
        {
            // Loading all clients and nodes once avoids one query per DTO. Each match is then a
            // linear scan of these lists.
            var clients = await _clientRepository.GetListAsync();
            var nodes = await _nodeRepository.GetListAsync();

            var dtos = await base.MapToGetListOutputDtosAsync(entities);
            foreach (var dto in dtos)
            {
                var client = clients.FirstOrDefault(x => x.Id == dto.ClientId);
                // If no client matches ClientId, ClientName keeps whatever the base mapping
                // produced. The node lookup below follows the same rule for NodeName.
                if (null != client)
                    dto.ClientName = client.Name;

                var node = nodes.FirstOrDefault(x => x.Id == dto.NodeId);
                if (null != node)
                    dto.NodeName = node.Name;
            }
            return dtos;
        }
    }
}
