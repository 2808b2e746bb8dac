/*
 * Serves CRUD operations for gantry face records and guards each operation with a permission
 * policy. Single-record output is enriched with the employee's SpecialNo and Phone.
 * GetCurrentAsync maps a gantry device number to its client, then returns the newest face record
 * from that client's face device. When that device has no records, it returns a placeholder DTO.
 */
using Zalvotia.Ics.Gantry.Clients;
using Zalvotia.Ics.Gantry.Faces.Dtos;
using Zalvotia.Ics.OrganizationUnit.Employees;
using Microsoft.AspNetCore.Authorization;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.Gantry.Faces
{
    public class GantryFaceRecordAppService : CrudAppService<
            GantryFaceRecord,
            GantryFaceRecordDto,
            Guid,
            PagedAndSortedResultRequestDto,
            CreateUpdateGantryFaceRecordDto,
            CreateUpdateGantryFaceRecordDto>,
        IGantryFaceRecordAppService
    {
        private readonly IGantryFaceRecordRepository _repository;
        private readonly IGantryClientRepository _clientRepository;
        private readonly IEmployeeRepository _employeeRepository;
        /// <summary>
        /// Get and list share one policy, while create, update and delete each need their own
        /// sub-policy.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "Gantry.GantryFaceRecord";
        protected override string GetListPolicyName { get; set; } = "Gantry.GantryFaceRecord";
        protected override string CreatePolicyName { get; set; } = "Gantry.GantryFaceRecord.Create";
        protected override string UpdatePolicyName { get; set; } = "Gantry.GantryFaceRecord.Update";
        protected override string DeletePolicyName { get; set; } = "Gantry.GantryFaceRecord.Delete";

        public GantryFaceRecordAppService(IGantryFaceRecordRepository repository, IGantryClientRepository clientRepository, IEmployeeRepository employeeRepository)
            : base(repository)
        {
            _repository = repository; _clientRepository = clientRepository;
            _employeeRepository = employeeRepository;
        }

        protected override async Task<GantryFaceRecordDto> MapToGetOutputDtoAsync(GantryFaceRecord entity)
        {
            // 先映射实体
            var dto =  await base.MapToGetOutputDtoAsync(entity);

            // The employee is looked up by tenant and employee code together. If none is returned,
            // SpecialNo and Phone keep whatever the base mapping produced.
            var employee = await _employeeRepository.GetAsync(entity.TenantId,  entity.EmployeeCode);
            if (employee is not null)
            {
                dto.SpecialNo = employee.SpecialNo;
                dto.Phone = employee.Phone;
            }
            return dto;
        }
        /// <summary>
        /// This needs only an authenticated user, not the GetPolicyName permission.
        /// </summary>
        [Authorize]
        public virtual async Task<GantryFaceRecordDto> GetCurrentAsync(string deviceNo)
        {
            // The incoming deviceNo identifies the gantry client. Records are then matched on that
            // client's FaceDeviceNo, not on deviceNo itself.
            var client = await _clientRepository.FindAsync(x => x.DeviceNo == deviceNo);
            if (client is null)
            {
                throw new Exception("设备号不存在");
            }
            var query = await _repository.GetQueryableAsync();
            // Sorting by RecordTime descending and taking the first row gives the most recent
            // record.
            var entity = await AsyncExecuter.FirstOrDefaultAsync(query.Where(x => x.DeviceNo == client.FaceDeviceNo)
                .OrderByDescending(x=>x.RecordTime));
            if (entity is null)
            {
                // The fallback DTO carries only a default image and an empty employee name, and it
                // skips employee enrichment.
                return new GantryFaceRecordDto() {FaceImageUrl= "https://cdn.facestore.example/face/default.jpg",EmployeeName="" };
            }
            // Reusing the override gives the current record the same employee enrichment as Get.
            return await MapToGetOutputDtoAsync(entity);
        }


    }



}
