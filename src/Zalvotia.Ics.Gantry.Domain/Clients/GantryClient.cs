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
    /// <summary>
    /// 人脸设备ID
    /// </summary>
    public Guid? FaceId { get; set; }
    /// <summary>
    /// 人脸设备号
    /// </summary>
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
    /// <summary>
    /// 节点号
    /// </summary>
    public int Node { get; set; }
}
