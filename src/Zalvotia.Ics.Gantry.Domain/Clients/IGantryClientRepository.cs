/*
 * Repository contracts for clients and their nodes. Only the client contract adds a query: every
 * visible client's device number, as an array.
 */
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.Gantry.Clients;

public interface IGantryClientRepository : IRepository<GantryClient, Guid>
{
    /// <summary>
    /// 获取所有客户端的设备号
    /// </summary>
    Task<string[]> GetAllDeviceNoArrayAsync();
}

public interface IGantryClientRailClampNodeRepository : IRepository<GantryClientRailClampNode, Guid>;

public interface IGantryClientWindproofNodeRepository : IRepository<GantryClientWindproofNode, Guid>;
