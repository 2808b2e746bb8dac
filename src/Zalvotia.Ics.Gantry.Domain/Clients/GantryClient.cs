/*
 * Entities for a client device and its two kinds of node. Only GantryClient is IMultiTenant and
 * ISoftDelete, so the repository base restricts its queries to the current tenant and to rows that
 * are not deleted, and turns its delete into setting IsDeleted. The nodes are never filtered by
 * tenant. They point to a client by ClientId alone, with no navigation property.
 */
using Volo.Abp;
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;

namespace Zalvotia.Ics.Gantry.Clients;

/// <summary>
/// 钢丝绳夹座-客户端设备表
/// </summary>
public class GantryClient : Entity<Guid>, IMultiTenant, ISoftDelete
{
    public string Name { get; set; }
    public string DeviceNo { get; set; }
    public int Index { get; set; }
    public Guid? FaceId { get; set; }
    public string? FaceDeviceNo { get; set; }
    public Guid? TenantId { get; set; }
    public bool IsDeleted { get; set; }
}

/// <summary>
/// 设备轨道夹持装置节点
/// </summary>
public class GantryClientRailClampNode : Entity<Guid>
{
    public Guid ClientId { get; set; }
    public string Name { get; set; }
}

/// <summary>
/// 钢丝绳夹座-防风节点配置
/// </summary>
public class GantryClientWindproofNode : Entity<Guid>
{
    public Guid ClientId { get; set; }
    public string Name { get; set; }
    public int Node { get; set; }
}
