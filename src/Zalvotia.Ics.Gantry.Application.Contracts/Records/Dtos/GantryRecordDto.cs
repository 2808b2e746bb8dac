/*
 * Shapes for device records and their reports. The current record is keyed by a string and the
 * history record by a Guid, and the history record also names its device by DeviceNo. The list
 * request and the report request both implement IGantryRecordReportFilterDto, so code written
 * against that interface can filter either one. Rail clamp, windproof and alarm record outputs
 * carry display names such as ClientName and NodeName, which their entities lack. Matching by name
 * cannot supply those names from the entity.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.Gantry.Records.Dtos;

public class GantryCurrentRecordDto : EntityDto<string>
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
/// 设备上报的当前状态，Id 为设备号
/// </summary>
public class CreateUpdateGantryCurrentRecordDto
{
    /// <summary>
    /// The caller supplies the key. The repository base creates new ids only for Guid-keyed
    /// entities, so this Id is stored exactly as given.
    /// </summary>
    public string Id { get; set; }
    public DateTime ClientTime { get; set; }
    public DateTime ServerTime { get; set; }
    public double MainWeight { get; set; }
    public double AuxWeight { get; set; }
    public double MainHeight { get; set; }
    public double AuxHeight { get; set; }
    public double WindSpeed { get; set; }
}

public class GantryRecordDto : EntityDto<Guid>
{
    public string DeviceNo { get; set; }
    public DateTime ClientTime { get; set; }
    public DateTime ServerTime { get; set; }
    public double MainWeight { get; set; }
    public double AuxWeight { get; set; }
    public double MainHeight { get; set; }
    public double AuxHeight { get; set; }
    public double WindSpeed { get; set; }
    public string? ClientName { get; set; }
}

/// <summary>
/// 记录与报表的筛选条件
/// </summary>
public interface IGantryRecordReportFilterDto
{
    Guid? ClientId { get; }
    /// <summary>
    /// The only member that the interface allows code to set through it; every other filter is
    /// read-only at this level.
    /// </summary>
    string? DeviceNo { get; set; }
    DateTime? BeginDate { get; }
    DateTime? EndDate { get; }
    DateTime? StartTime { get; }
    DateTime? EndTime { get; }
}

/// <summary>
/// Adds paging and sorting to the filter for the history list. GantryRecordReportRequestDto carries
/// the same filter without paging, for the reports.
/// </summary>
public class GantryRecordPagedAndSortedResultRequestDto : PagedAndSortedResultRequestDto, IGantryRecordReportFilterDto
{
    public Guid? ClientId { get; set; }
    public string? DeviceNo { get; set; }
    public DateTime? BeginDate { get; set; }
    public DateTime? EndDate { get; set; }
    public DateTime? StartTime { get; set; }
    public DateTime? EndTime { get; set; }
}

public class GantryRecordReportRequestDto : IGantryRecordReportFilterDto
{
    public Guid? ClientId { get; set; }
    public string? DeviceNo { get; set; }
    public DateTime? BeginDate { get; set; }
    public DateTime? EndDate { get; set; }
    public DateTime? StartTime { get; set; }
    public DateTime? EndTime { get; set; }
}

/// <summary>
/// 每分钟的最大值
/// </summary>
public class GantryRecordWeightReportDto
{
    public DateTime Time { get; set; }
    public double MainWeight { get; set; }
    public double AuxWeight { get; set; }
}

/// <summary>
/// Adds the two heights to the time and weights it inherits, so one row carries all four values.
/// </summary>
public class GantryRecordReportDto : GantryRecordWeightReportDto
{
    public double MainHeight { get; set; }
    public double AuxHeight { get; set; }
}

public class GantryRailClampRecordDto : EntityDto<Guid>
{
    public Guid ClientId { get; set; }
    public Guid NodeId { get; set; }
    public string? ClientName { get; set; }
    public string? NodeName { get; set; }
}

public class GantryWindproofRecordDto : EntityDto<Guid>
{
    public Guid ClientId { get; set; }
    public int Node { get; set; }
    public int State { get; set; }
    public DateTime RecordTime { get; set; }
    public string? ClientName { get; set; }
    public string? NodeName { get; set; }
}

public class GantryWindproofRecordRequestDto : PagedAndSortedResultRequestDto
{
    public int? State { get; set; }
    /// <summary>
    /// An int, like Node in GantryWindproofRecord and GantryClientWindproofNode, not a Guid like
    /// the node entities' Id.
    /// </summary>
    public int? NodeId { get; set; }
    public DateTime? StartTime { get; set; }
    public DateTime? EndTime { get; set; }
    public Guid? ClientId { get; set; }
}

/// <summary>
/// Only Id and ClientName; GantryAlarmRecord has no fields of its own to map.
/// </summary>
public class GantryAlarmRecordDto : EntityDto<Guid>
{
    public string? ClientName { get; set; }
}
