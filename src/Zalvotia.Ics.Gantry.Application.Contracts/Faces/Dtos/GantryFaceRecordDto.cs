/*
 * Face recognition record shapes. The output adds SpecialNo and Phone, which neither the create
 * and update input nor GantryFaceRecord has, so callers cannot send them and mapping by name
 * cannot fill them.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.Gantry.Faces.Dtos;

public class GantryFaceRecordDto : EntityDto<Guid>
{
    public string DeviceNo { get; set; }
    public string EmployeeCode { get; set; }
    public string? EmployeeName { get; set; }
    public string? FaceImageUrl { get; set; }
    public DateTime RecordTime { get; set; }
    public string? SpecialNo { get; set; }
    public string? Phone { get; set; }
}

public class CreateUpdateGantryFaceRecordDto
{
    public string DeviceNo { get; set; }
    public string EmployeeCode { get; set; }
    public string? EmployeeName { get; set; }
    public string? FaceImageUrl { get; set; }
    public DateTime RecordTime { get; set; }
}
