/*
 * These tests cover the face-record service and the face-module provider, plus a startup check of
 * the gantry application module. Face records are created with an employee code and a device
 * number. Reading a record joins the employee's special number and phone from the in-memory
 * employee stub. The current record of a gantry device is found through its client's face device
 * number. The module test reads the distributed entity event options and the object mapper, then
 * resolves each app-service interface of the module's assembly in a fresh scope.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.Domain.Entities.Events;
using Volo.Abp.Domain.Entities.Events.Distributed;
using Volo.Abp.EventBus;
using Volo.Abp.ObjectMapping;
using Xunit;
using Zalvotia.Ics.Face.Units;
using Zalvotia.Ics.Gantry.Clients;
using Zalvotia.Ics.Gantry.Clients.Etos;
using Zalvotia.Ics.Gantry.Faces;
using Zalvotia.Ics.Gantry.Faces.Dtos;
using Zalvotia.Ics.OrganizationUnit.Employees;

namespace Zalvotia.Ics.Gantry.Tests;

public class GantryFaceTests : GantryTestBase
{
    private IGantryFaceRecordAppService Faces => Get<IGantryFaceRecordAppService>();

    /// <summary>
    /// Every record uses employee E1, so the employee a test adds is the one joined on read.
    /// </summary>
    private Task<GantryFaceRecordDto> CreateFaceRecordAsync(string deviceNo, DateTime recordTime)
        => Faces.CreateAsync(new CreateUpdateGantryFaceRecordDto { DeviceNo = deviceNo, EmployeeCode = "E1", RecordTime = recordTime });

    [Fact]
    public async Task Reading_a_face_record_adds_the_employee_special_number_and_phone()
    {
        // TenantId is left null, and the stub repository matches tenant and code exactly.
        Get<InMemoryEmployeeRepository>().Add(new Employee { EmployeeCode = "E1", SpecialNo = "S1", Phone = "138" });
        var read = await Faces.GetAsync((await CreateFaceRecordAsync("F1", Day)).Id);
        Assert.Equal(("F1", "S1", "138"), (read.DeviceNo, read.SpecialNo, read.Phone));
    }

    [Fact]
    public async Task The_current_face_record_is_an_error_for_an_unknown_device_a_default_picture_or_the_newest_at_its_face_device()
    {
        // Before any client holds D1, the call is expected to throw. ThrowsAsync<Exception>
        // accepts only that exact type, not a subclass.
        await Assert.ThrowsAsync<Exception>(() => Faces.GetCurrentAsync("D1"));
        await CreateClientAsync("D1", faceDeviceNo: "F1");
        // A client with a face device but no records yet gets a picture URL ending in default.jpg.
        Assert.EndsWith("default.jpg", (await Faces.GetCurrentAsync("D1")).FaceImageUrl);

        var newest = await CreateFaceRecordAsync("F1", Day.AddHours(1));
        await CreateFaceRecordAsync("F1", Day);
        // F2 is newer but is another face device, and at F1 the record from one hour past midnight
        // beats the one at midnight, so newest is expected.
        await CreateFaceRecordAsync("F2", Day.AddHours(2));
        Assert.Equal(newest.Id, (await Faces.GetCurrentAsync("D1")).Id);
    }

    [Fact]
    public async Task The_face_module_is_told_the_settings_no_groups_and_the_face_devices_of_the_clients()
    {
        var faceId = Guid.NewGuid();
        await CreateClientAsync("D1", faceId: faceId);
        // Two clients share one face id and D3 has none, so the list is expected to hold that id
        // once, with no entry for D3.
        await CreateClientAsync("D2", faceId: faceId);
        await CreateClientAsync("D3");
        var provider = Get<IFaceModuleProvider>();

        Assert.Equal(("Gantry", true), (provider.ModuleCode, (await provider.GetSettingsAsync()).KQExportVisible));
        Assert.Empty(await provider.GetClientGroupIdListAsync());
        Assert.Equal([faceId], await provider.GetClientListAsync());
    }
}

public class GantryApplicationModuleTests : GantryTestBase
{
    [Fact]
    public void The_module_starts_with_its_object_mapping_distributed_client_events_and_every_service()
    {
        var options = Provider.GetRequiredService<IOptions<AbpDistributedEntityEventOptions>>().Value;
        // Exactly one auto-event selector is expected, and the Eto mapped for it is
        // GantryClientEto.
        Assert.Equal(typeof(GantryClientEto), options.EtoMappings[Assert.Single(options.AutoEventSelectors)]);
        Assert.Equal("D1", Get<IObjectMapper>().Map<GantryClient, GantryClientEto>(new GantryClient { DeviceNo = "D1" }).DeviceNo);

        // Collects every interface in the module assembly whose name ends in AppService. Eight are
        // expected, so adding or removing one changes this count.
        var services = typeof(GantryApplicationModule).Assembly.GetTypes().Where(x => x.IsInterface && x.Name.EndsWith("AppService")).ToList();
        Assert.Equal(8, services.Count);
        // Each interface, plus the face provider and the local handler for client changes, must
        // resolve from a new scope. This checks that each is registered and that its dependencies
        // resolve too.
        Assert.All(services.Append(typeof(IFaceModuleProvider)).Append(typeof(ILocalEventHandler<EntityChangedEventData<GantryClient>>)),
            x => Provider.CreateScope().ServiceProvider.GetRequiredService(x));
    }
}
