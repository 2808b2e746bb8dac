/*
 * Shared fixture for the gantry tests. Each test class instance opens its own in-memory SQLite
 * connection and starts the program on it, so tests share no data. Helpers create clients and push
 * current records whose weights and height all come from one number.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Zalvotia.Ics.Gantry.Clients;
using Zalvotia.Ics.Gantry.Clients.Dtos;
using Zalvotia.Ics.Gantry.Records;
using Zalvotia.Ics.Gantry.Records.Dtos;

namespace Zalvotia.Ics.Gantry.Tests;

// starts the module as the example host does, on SQLite in memory; each Get is a new scope, as a request is
public abstract class GantryTestBase : IDisposable
{
    /// <summary>
    /// Fixed dates keep report minutes and date filters predictable. Time is 08:00 on Day.
    /// </summary>
    protected static readonly DateTime Day = new(2026, 12, 10), Time = Day.AddHours(8);
    private readonly SqliteConnection _connection = new("Data Source=:memory:");
    protected readonly IServiceProvider Provider;

    protected GantryTestBase()
    {
        // Opened before start and kept open, because an in-memory SQLite database is dropped when
        // its last connection closes.
        _connection.Open();
        Provider = Program.Start(x => x.UseSqlite(_connection));
    }

    protected T Get<T>() => Provider.CreateScope().ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// Each client is named N plus its device number, which later tests match on.
    /// </summary>
    protected Task<GantryClientDto> CreateClientAsync(string deviceNo, int index = 0, Guid? faceId = null, string faceDeviceNo = null)
        => Get<IGantryClientAppService>().CreateAsync(new CreateUpdateGantryClientDto { Name = "N" + deviceNo, DeviceNo = deviceNo, Index = index, FaceId = faceId, FaceDeviceNo = faceDeviceNo });

    /// <summary>
    /// One main weight sets the rest: aux is half of it and main height is three times it, so 2
    /// gives aux 1 and height 6.
    /// </summary>
    protected Task<GantryCurrentRecordDto> PushAsync(string deviceNo, DateTime clientTime, double mainWeight, double windSpeed = 0)
        => Get<IGantryCurrentRecordAppService>().UpdateAsync(deviceNo, new CreateUpdateGantryCurrentRecordDto { Id = deviceNo, ClientTime = clientTime, MainWeight = mainWeight, AuxWeight = mainWeight / 2, MainHeight = mainWeight * 3, WindSpeed = windSpeed });

    /// <summary>
    /// Closing the connection discards that test's in-memory database.
    /// </summary>
    public void Dispose() => _connection.Dispose();
}
