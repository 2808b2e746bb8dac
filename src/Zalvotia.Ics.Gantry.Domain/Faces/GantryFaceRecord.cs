/*
 * Face recognition record entity and its repository contract. Because it is IMultiTenant, queries
 * keep only the current tenant's rows, and CRUD create stamps the current tenant id.
 */
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.MultiTenancy;

namespace Zalvotia.Ics.Gantry.Faces;

/// <summary>
/// 人脸识别记录
/// </summary>
public class GantryFaceRecord : Entity<Guid>, IMultiTenant
{
    public Guid? TenantId { get; set; }
    public string DeviceNo { get; set; }
    public string EmployeeCode { get; set; }
    public string? EmployeeName { get; set; }
    public string? FaceImageUrl { get; set; }
    public DateTime RecordTime { get; set; }
}

public interface IGantryFaceRecordRepository : IRepository<GantryFaceRecord, Guid>;
