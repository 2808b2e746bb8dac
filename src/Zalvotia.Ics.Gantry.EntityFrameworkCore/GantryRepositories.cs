/*
 * EF Core repositories for the module's entities, built on the shared EfCoreRepository base, which
 * handles querying, tenant and soft-delete filters, and saving. Only two of them add a query: all
 * client device numbers, and a device's latest history record. Both queries start from
 * GetQueryableAsync, so the base's filters apply to them.
 */
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Zalvotia.Ics.Gantry.Clients;
using Zalvotia.Ics.Gantry.Faces;
using Zalvotia.Ics.Gantry.Records;

namespace Zalvotia.Ics.Gantry.EntityFrameworkCore;

public class GantryClientRepository : EfCoreRepository<GantryDbContext, GantryClient, Guid>, IGantryClientRepository
{
    public async Task<string[]> GetAllDeviceNoArrayAsync()
    {
        // GantryClient is multi-tenant and soft-deletable. While the data filters are on, the
        // array holds only the current tenant's undeleted clients. It keeps any duplicate device
        // number and is empty when there are none.
        return await (await GetQueryableAsync()).Select(x => x.DeviceNo).ToArrayAsync();
    }
}

public class GantryClientRailClampNodeRepository : EfCoreRepository<GantryDbContext, GantryClientRailClampNode, Guid>, IGantryClientRailClampNodeRepository;

public class GantryClientWindproofNodeRepository : EfCoreRepository<GantryDbContext, GantryClientWindproofNode, Guid>, IGantryClientWindproofNodeRepository;

public class GantryCurrentRecordRepository : EfCoreRepository<GantryDbContext, GantryCurrentRecord, string>, IGantryCurrentRecordRepository;

public class GantryRecordRepository : EfCoreRepository<GantryDbContext, GantryRecord, Guid>, IGantryRecordRepository
{
    public async Task<GantryRecord?> GetCacheAsync(string deviceNo)
    {
        // The latest row is chosen by the device-reported ClientTime, not ServerTime. The result
        // is null when the device has no rows, and on equal times the database picks which row
        // comes back.
        return await (await GetQueryableAsync()).Where(x => x.DeviceNo == deviceNo).OrderByDescending(x => x.ClientTime).FirstOrDefaultAsync();
    }
}

public class GantryRailClampRecordRepository : EfCoreRepository<GantryDbContext, GantryRailClampRecord, Guid>, IGantryRailClampRecordRepository;

public class GantryWindproofRecordRepository : EfCoreRepository<GantryDbContext, GantryWindproofRecord, Guid>, IGantryWindproofRecordRepository;

public class GantryFaceRecordRepository : EfCoreRepository<GantryDbContext, GantryFaceRecord, Guid>, IGantryFaceRecordRepository;
