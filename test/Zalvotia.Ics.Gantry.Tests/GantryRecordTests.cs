/*
 * These tests cover the record services, with data sent through PushAsync. Each push updates the
 * current record of a device and, as the first test expects, adds a history row stamped with the
 * server time. Other tests check that the current-record list holds only devices that clients
 * hold, and that history is filtered by client and date with wind over 20 left out. They also
 * cover the per-minute weight and full reports, the newest record of a device, and rail-clamp and
 * windproof records with client and node names. Rail-clamp and windproof rows are inserted
 * straight through their repositories.
 */
using Volo.Abp.Application.Dtos;
using Xunit;
using Zalvotia.Ics.Gantry.Clients;
using Zalvotia.Ics.Gantry.Clients.Dtos;
using Zalvotia.Ics.Gantry.Records;
using Zalvotia.Ics.Gantry.Records.Dtos;

namespace Zalvotia.Ics.Gantry.Tests;

public class GantryRecordTests : GantryTestBase
{
    private IGantryRecordAppService Records => Get<IGantryRecordAppService>();

    [Fact]
    public async Task A_push_creates_then_updates_the_current_record_and_adds_history_with_the_server_time()
    {
        // Taken before the pushes. The check counts rows whose ServerTime is at or after this
        // moment, so the fixed ClientTime passed in is not what is stored there.
        var before = DateTime.Now;
        await PushAsync("D1", Time, 1);
        // The second push updates the same current record, and the returned weight is the new
        // value 2.
        Assert.Equal(2, (await PushAsync("D1", Time, 2)).MainWeight);
        Assert.Equal(2, (await Get<IGantryRecordRepository>().GetListAsync()).Count(x => x.ServerTime >= before));
    }

    [Fact]
    public async Task Current_records_are_listed_only_for_devices_that_a_client_holds()
    {
        await CreateClientAsync("D1");
        await PushAsync("D1", Time, 1);
        await PushAsync("X", Time, 1);
        // X has no client, so only D1 shows. A current record's Id is its device number, since
        // PushAsync sets it so.
        Assert.Equal("D1", Assert.Single((await Get<IGantryCurrentRecordAppService>().GetListAsync(new PagedAndSortedResultRequestDto())).Items).Id);
    }

    [Fact]
    public async Task History_is_filtered_without_wind_over_20_and_found_through_the_client_with_its_name()
    {
        var client = await CreateClientAsync("D1");
        await PushAsync("D1", Time, 1);
        // Wind 21 is over 20, so this row is expected to be left out. D2 belongs to no client, and
        // the next day's push falls past EndDate.
        await PushAsync("D1", Time, 2, windSpeed: 21);
        await PushAsync("D2", Time, 3);
        await PushAsync("D1", Day.AddDays(1), 4);

        // BeginDate and EndDate are the same day, so the range is expected to cover that whole
        // day.
        var record = Assert.Single((await Records.GetListAsync(new GantryRecordPagedAndSortedResultRequestDto { ClientId = client.Id, BeginDate = Day, EndDate = Day })).Items);
        // ClientName comes from the client, which CreateClientAsync names N plus the device
        // number.
        Assert.Equal((1, "ND1"), (record.MainWeight, record.ClientName));
    }

    [Fact]
    public async Task The_weight_report_has_the_highest_weights_of_each_minute_from_start_to_end_time()
    {
        // Both pushes fall in the 08:00 minute. The second is highest, with main 3.44 and aux
        // 1.72, expected as 3.4 and 1.7.
        await PushAsync("D1", Time.AddSeconds(10), 1.26);
        await PushAsync("D1", Time.AddSeconds(50), 3.44);
        var input = new GantryRecordReportRequestDto { DeviceNo = "D1", StartTime = Time, EndTime = Time.AddMinutes(2) };

        var report = await Records.GetWeightReportListAsync(input);
        // A two-minute span gives two rows, so EndTime itself gets no row. The 08:01 minute has no
        // pushes and is expected as zeros.
        Assert.Equal([(Time, 3.4, 1.7), (Time.AddMinutes(1), 0, 0)], report.Select(x => (x.Time, x.MainWeight, x.AuxWeight)));
        input.DeviceNo = "D2";
        // A device with no pushes gives an empty list rather than zero-filled minutes.
        Assert.Empty(await Records.GetWeightReportListAsync(input));
    }

    [Fact]
    public async Task The_full_report_covers_each_minute_of_the_dates_with_the_highest_weights_and_heights()
    {
        // Main weights 2.01 and 1 give aux 1.005 and 0.5 and heights 6.03 and 3. The highest of
        // each, 2.01, 1.005 and 6.03, is expected as 2, 1 and 6.
        await PushAsync("D1", Time, 2.01);
        await PushAsync("D1", Time.AddSeconds(30), 1);

        var report = await Records.GetReportListAsync(new GantryRecordReportRequestDto { DeviceNo = "D1", BeginDate = Day, EndDate = Day });
        // One row for each minute of the single day: 24 × 60 = 1440.
        Assert.Equal(24 * 60, report.Count);
        var row = report.Single(x => x.Time == Time);
        Assert.Equal((2, 1, 6), (row.MainWeight, row.AuxWeight, row.MainHeight));
    }

    [Fact]
    public async Task The_current_record_of_a_device_is_its_newest_record()
    {
        // The newer record is pushed first, so the expected result shows the newest is chosen by
        // ClientTime, not by push order.
        await PushAsync("D1", Time.AddMinutes(1), 2);
        await PushAsync("D1", Time, 1);
        Assert.Equal(2, (await Records.GetCurrentAsync("D1")).MainWeight);
    }

    [Fact]
    public async Task Rail_clamp_records_are_listed_with_client_and_node_names()
    {
        var client = await CreateClientAsync("D1");
        // The node gets no ClientId, yet its name is still expected on the record, so the name is
        // found by NodeId.
        var node = await Get<IGantryClientRailClampNodeAppService>().CreateAsync(new CreateUpdateGantryClientRailClampNodeDto { Name = "R1" });
        await Get<IGantryRailClampRecordRepository>().InsertAsync(new GantryRailClampRecord { ClientId = client.Id, NodeId = node.Id });

        var record = Assert.Single((await Get<IGantryRailClampRecordAppService>().GetListAsync(new PagedAndSortedResultRequestDto())).Items);
        Assert.Equal(("ND1", "R1"), (record.ClientName, record.NodeName));
    }

    [Fact]
    public async Task Windproof_records_are_filtered_by_state_node_time_and_client_with_client_and_node_names()
    {
        var client = await CreateClientAsync("D1");
        await Get<IGantryClientWindproofNodeAppService>().CreateAsync(new CreateUpdateGantryClientWindproofNodeDto { ClientId = client.Id, Name = "W2", Node = 2 });
        // Each tuple gives the client, node number, state and minutes after Time.
        foreach (var (clientId, node, state, minutes) in new[] { (client.Id, 2, 3, 1), (client.Id, 2, 1, 1), (client.Id, 1, 2, 1), (client.Id, 2, 2, 9), (Guid.NewGuid(), 2, 2, 1) })
            await Get<IGantryWindproofRecordRepository>().InsertAsync(new GantryWindproofRecord { ClientId = clientId, Node = node, State = state, RecordTime = Time.AddMinutes(minutes) });

        var input = new GantryWindproofRecordRequestDto { State = 2, NodeId = 2, StartTime = Time, EndTime = Time.AddMinutes(5), ClientId = client.Id };
        var record = Assert.Single((await Get<IGantryWindproofRecordAppService>().GetListAsync(input)).Items);
        // The names are joined from the client and from the node created with Node 2.
        Assert.Equal(("ND1", "W2"), (record.ClientName, record.NodeName));
    }
}
