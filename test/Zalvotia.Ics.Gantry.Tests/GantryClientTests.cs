/*
 * These tests drive the gantry client services through the test base. Clients are created with
 * CreateClientAsync and then checked for listing, paging and sorting, lookup by device number,
 * per-client settings, face-device binding with cache removal, refusal of a device number held by
 * another tenant, and the rail-clamp and windproof node services. Every call goes through Get, so
 * each runs in its own scope. The one tenant test builds its own scope so that it can switch
 * tenant. The authorization check removes a policy name from the host's GrantedPolicies, which
 * changes what later calls in that test may do.
 */
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Authorization;
using Volo.Abp.Caching;
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;
using Xunit;
using Zalvotia.Ics.Face.Clients;
using Zalvotia.Ics.Gantry.Clients;
using Zalvotia.Ics.Gantry.Clients.Dtos;

namespace Zalvotia.Ics.Gantry.Tests;

public class GantryClientTests : GantryTestBase
{
    /// <summary>
    /// Resolved again on each use, so each call gets a fresh scope.
    /// </summary>
    private IGantryClientAppService Clients => Get<IGantryClientAppService>();

    [Fact]
    public async Task Clients_are_created_listed_by_index_paged_sorted_updated_and_deleted_each_under_its_policy()
    {
        // The clients are created in reverse index order, so D1 coming first in the default
        // listing shows that the order follows Index and not insertion.
        var second = await CreateClientAsync("D2", index: 2);
        await CreateClientAsync("D1", index: 1);

        // With one item per page, TotalCount still counts both clients, while Items holds only the
        // first, D1 with index 1.
        var page = await Clients.GetListAsync(new PagedAndSortedResultRequestDto { MaxResultCount = 1 });
        Assert.Equal((2, "D1"), (page.TotalCount, Assert.Single(page.Items).DeviceNo));
        // An explicit Sorting string replaces the default order, so "Index desc" puts D2 (index 2)
        // first.
        Assert.Equal("D2", (await Clients.GetListAsync(new PagedAndSortedResultRequestDto { Sorting = "Index desc" })).Items[0].DeviceNo);
        await Clients.UpdateAsync(second.Id, new CreateUpdateGantryClientDto { Name = "Crane", DeviceNo = "D2" });
        Assert.Equal("Crane", (await Clients.GetAsync(second.Id)).Name);
        await Clients.DeleteAsync(second.Id);
        // Get on a deleted client is expected to raise EntityNotFoundException rather than return
        // null.
        await Assert.ThrowsAsync<EntityNotFoundException>(() => Clients.GetAsync(second.Id));

        // Removing the create policy name from the granted set makes the next create fail
        // authorization. This step comes last so that the earlier calls still have the permission.
        Provider.GetRequiredService<GrantedPolicies>().Names.Remove("Gantry.GantryClient.Create");
        await Assert.ThrowsAsync<AbpAuthorizationException>(() => CreateClientAsync("D3"));
    }

    [Fact]
    public async Task All_clients_are_listed_in_index_order()
    {
        await CreateClientAsync("D2", index: 2);
        await CreateClientAsync("D1", index: 1);
        // Expected in Index order, not creation order: D1 (index 1) comes before D2 (index 2).
        Assert.Equal(["D1", "D2"], (await Clients.GetAllListAsync()).Select(x => x.DeviceNo));
    }

    [Fact]
    public async Task A_client_is_found_by_its_device_number()
    {
        var client = await CreateClientAsync("D1");
        // A second client means the lookup must pick by device number rather than return the only
        // row.
        await CreateClientAsync("D2");
        Assert.Equal(client.Id, (await Clients.GetByDeviceNoAsync("D1")).Id);
    }

    [Fact]
    public async Task A_saved_setting_is_read_back_and_a_client_without_one_has_none()
    {
        var id = Guid.NewGuid();
        // Settings are keyed by ClientId alone, and this id belongs to no created client, so
        // saving is expected not to need one.
        await Clients.SaveSettingAsync(new EditClientSettingDto { ClientId = id, MainWeight = 12.5 });
        Assert.Equal(12.5, (await Clients.GetSettingAsync(id)).MainWeight);
        // An id with no saved setting gives null rather than an exception.
        Assert.Null(await Clients.GetSettingAsync(Guid.NewGuid()));
    }

    [Fact]
    public async Task A_changed_client_binds_its_face_device_and_drops_its_cache_entry()
    {
        var faceId = Guid.NewGuid();
        // Seeds a cache entry under the device number so that the create can be seen to remove it.
        await Get<IDistributedCache<GantryClient>>().SetAsync("D1", new GantryClient());
        var client = await CreateClientAsync("D1", faceId: faceId);
        // Creating with a FaceId is expected to bind that face device to module code "Gantry" and
        // the new client's id, as recorded in the singleton face stub's Bindings.
        Assert.Equal(("Gantry", client.Id), ((FaceClientAppService)Get<IFaceClientAppService>()).Bindings[faceId]);
        Assert.Null(await Get<IDistributedCache<GantryClient>>().GetAsync("D1"));
    }

    [Fact]
    public async Task A_device_number_held_in_another_tenant_is_refused_and_a_deleted_client_is_not()
    {
        // A separate scope keeps the tenant change inside it, and the using block restores the
        // previous tenant afterwards.
        var scope = Provider.CreateScope().ServiceProvider;
        using (scope.GetRequiredService<ICurrentTenant>().Change(Guid.NewGuid()))
            await scope.GetRequiredService<IGantryClientAppService>().CreateAsync(new CreateUpdateGantryClientDto { Name = "A", DeviceNo = "D1" });

        // Device numbers are checked across tenants, so the other tenant's D1 blocks this create
        // with this message. The host's list stays empty because that client is not visible here.
        Assert.Equal("设备号D1已被占用", (await Assert.ThrowsAsync<UserFriendlyException>(() => CreateClientAsync("D1"))).Message);
        Assert.Empty(await Clients.GetAllListAsync());
        // A deleted D2 does not keep hold of its number, so creating D2 again must succeed; the
        // test fails if it throws.
        await Clients.DeleteAsync((await CreateClientAsync("D2")).Id);
        await CreateClientAsync("D2");
    }

    [Fact]
    public async Task Rail_clamp_nodes_are_managed_and_listed_by_client()
    {
        var service = Get<IGantryClientRailClampNodeAppService>();
        // Guid.Empty is used as a client id here, and filtering by it must return only R1, not R2,
        // which belongs to another client.
        var node = await service.CreateAsync(new CreateUpdateGantryClientRailClampNodeDto { ClientId = Guid.Empty, Name = "R1" });
        await service.CreateAsync(new CreateUpdateGantryClientRailClampNodeDto { ClientId = Guid.NewGuid(), Name = "R2" });
        Assert.Equal(node.Id, Assert.Single((await service.GetAllListAsync(Guid.Empty)).Items).Id);
    }

    [Fact]
    public async Task Windproof_nodes_are_listed_by_client_and_name_and_all_of_one_client_or_of_all()
    {
        var service = Get<IGantryClientWindproofNodeAppService>();
        foreach (var (clientId, name) in new[] { (Guid.Empty, "North"), (Guid.Empty, "South"), (Guid.NewGuid(), "North") })
            await service.CreateAsync(new CreateUpdateGantryClientWindproofNodeDto { ClientId = clientId, Name = name });

        // Two nodes are named North, yet only one is expected, so the request's ClientId, left
        // unset, still filters. "Nor" finding North shows that names match in part.
        Assert.Equal("North", Assert.Single((await service.GetListAsync(new GantryClientWindproofNodeRequestDto { Name = "Nor" })).Items).Name);
        Assert.Equal(2, (await service.GetAllListAsync(Guid.Empty)).Items.Count);
        // A null client id lists the nodes of every client, all three of them.
        Assert.Equal(3, (await service.GetAllListAsync(null)).Items.Count);
    }
}
