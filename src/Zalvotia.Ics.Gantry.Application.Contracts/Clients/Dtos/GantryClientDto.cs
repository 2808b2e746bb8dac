/*
 * Input and output shapes for the client device services. Each output type adds an Id through
 * EntityDto<Guid>. Its CreateUpdate twin has the same fields but no Id, because UpdateAsync takes
 * the id as its own argument. ClientSettingDto and EditClientSettingDto carry a single MainWeight
 * for the client named by ClientId. The windproof node request adds a ClientId and an optional
 * Name to the paging and sorting fields.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.Gantry.Clients.Dtos;

public class GantryClientDto : EntityDto<Guid>
{
    public string Name { get; set; }
    public string DeviceNo { get; set; }
    public int Index { get; set; }
    public Guid? FaceId { get; set; }
    public string? FaceDeviceNo { get; set; }
}

public class CreateUpdateGantryClientDto
{
    public string Name { get; set; }
    public string DeviceNo { get; set; }
    public int Index { get; set; }
    public Guid? FaceId { get; set; }
    public string? FaceDeviceNo { get; set; }
}

/// <summary>
/// 设备端配置
/// </summary>
public class ClientSettingDto
{
    public Guid ClientId { get; set; }
    public double MainWeight { get; set; }
}

public class EditClientSettingDto
{
    public Guid ClientId { get; set; }
    public double MainWeight { get; set; }
}

public class GantryClientRailClampNodeDto : EntityDto<Guid>
{
    public Guid ClientId { get; set; }
    public string Name { get; set; }
}

public class CreateUpdateGantryClientRailClampNodeDto
{
    public Guid ClientId { get; set; }
    public string Name { get; set; }
}

public class GantryClientWindproofNodeDto : EntityDto<Guid>
{
    public Guid ClientId { get; set; }
    public string Name { get; set; }
    public int Node { get; set; }
}

public class CreateUpdateGantryClientWindproofNodeDto
{
    public Guid ClientId { get; set; }
    public string Name { get; set; }
    public int Node { get; set; }
}

/// <summary>
/// Inherits SkipCount, MaxResultCount and Sorting, so one request both filters and pages the
/// windproof node list.
/// </summary>
public class GantryClientWindproofNodeRequestDto : PagedAndSortedResultRequestDto
{
    public Guid ClientId { get; set; }
    public string? Name { get; set; }
}
