/*
 * Record entities for devices. GantryCurrentRecord is keyed by a device number string, so each
 * device has at most one row. GantryRecord rows accumulate as history and name their device by
 * DeviceNo, while rail clamp and windproof records name it by ClientId. None of them is
 * multi-tenant or soft-deletable, so queries see every row and delete removes it.
 * GantryAlarmRecord has no field besides its Id.
 */
using Volo.Abp.Domain.Entities;

namespace Zalvotia.Ics.Gantry.Records;

/// <summary>
/// 当前记录，Id 为设备号
/// </summary>
public class GantryCurrentRecord : Entity<string>
{
    public DateTime ClientTime { get; set; }
    public DateTime ServerTime { get; set; }
    public double MainWeight { get; set; }
    public double AuxWeight { get; set; }
    public double MainHeight { get; set; }
    public double AuxHeight { get; set; }
    public double WindSpeed { get; set; }
}

/// <summary>
/// 历史记录
/// </summary>
public class GantryRecord : Entity<Guid>
{
    public string DeviceNo { get; set; }
    public DateTime ClientTime { get; set; }
    public DateTime ServerTime { get; set; }
    public double MainWeight { get; set; }
    public double AuxWeight { get; set; }
    public double MainHeight { get; set; }
    public double AuxHeight { get; set; }
    public double WindSpeed { get; set; }
}

/// <summary>
/// 轨道夹持装置记录
/// </summary>
public class GantryRailClampRecord : Entity<Guid>
{
    public Guid ClientId { get; set; }
    public Guid NodeId { get; set; }
}

/// <summary>
/// 风速记录
/// </summary>
public class GantryWindproofRecord : Entity<Guid>
{
    public Guid ClientId { get; set; }
    /// <summary>
    /// A node number, an int like GantryClientWindproofNode.Node, not that node's Guid Id.
    /// </summary>
    public int Node { get; set; }
    public int State { get; set; }
    public DateTime RecordTime { get; set; }
}

/// <summary>
/// 报警记录
/// </summary>
public class GantryAlarmRecord : Entity<Guid>
{
}
