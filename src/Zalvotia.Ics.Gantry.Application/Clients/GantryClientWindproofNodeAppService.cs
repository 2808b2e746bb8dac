/*
 * Serves the windproof node configuration records of client devices through the standard CRUD
 * operations, each guarded by one of the permission names below. The overridden filter narrows the
 * paged list to one client and, optionally, to names containing a search text. GetAllListAsync
 * returns every matching node without paging and can span all clients.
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
    /// 钢丝绳夹座-防风节点配置 应用服务
    /// </summary>
    public class GantryClientWindproofNodeAppService : CrudAppService<GantryClientWindproofNode, GantryClientWindproofNodeDto, Guid, GantryClientWindproofNodeRequestDto, CreateUpdateGantryClientWindproofNodeDto, CreateUpdateGantryClientWindproofNodeDto>, IGantryClientWindproofNodeAppService
    {
        private readonly IGantryClientWindproofNodeRepository _repository;
        protected override string GetPolicyName { get; set; } = "Gantry.GantryClientWindproofNode";
        protected override string GetListPolicyName { get; set; } = "Gantry.GantryClientWindproofNode";
        protected override string CreatePolicyName { get; set; } = "Gantry.GantryClientWindproofNode.Create";
        protected override string UpdatePolicyName { get; set; } = "Gantry.GantryClientWindproofNode.Update";
        protected override string DeletePolicyName { get; set; } = "Gantry.GantryClientWindproofNode.Delete";

        public GantryClientWindproofNodeAppService(IGantryClientWindproofNodeRepository repository)
         : base(repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// The base list method builds its query here, before it counts, sorts and pages the
        /// results. The ClientId condition is always applied. The name filter is added only when
        /// input.Name is non-empty; for example, "fan" matches any name containing fan.
        /// </summary>
        protected override async Task<IQueryable<GantryClientWindproofNode>> CreateFilteredQueryAsync(GantryClientWindproofNodeRequestDto input)
        {
            return (await base.CreateFilteredQueryAsync(input))
                .Where(x=>x.ClientId == input.ClientId)
                .WhereIf(!string.IsNullOrEmpty(input.Name), x=>x.Name.Contains(input.Name));
        }

        public virtual async Task<ListResultDto<GantryClientWindproofNodeDto>> GetAllListAsync(Guid? clientId)
        {
            // A null clientId skips the filter and returns the nodes of every client.
            var devices = await _repository.AsyncExecuter.ToListAsync(
            (await _repository.GetQueryableAsync()).WhereIf(clientId.HasValue, x => x.ClientId == clientId)
            );
            return new ListResultDto<GantryClientWindproofNodeDto>(
            await MapToGetListOutputDtosAsync(devices)
            );
        }
    }
}
