/*
 * Repository contracts for the record entities. Only the history contract adds a query,
 * GetCacheAsync, which gives one record for a device number or null.
 */
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.Gantry.Records;

public interface IGantryCurrentRecordRepository : IRepository<GantryCurrentRecord, string>;

public interface IGantryRecordRepository : IRepository<GantryRecord, Guid>
{
    Task<GantryRecord?> GetCacheAsync(string deviceNo);
}

public interface IGantryRailClampRecordRepository : IRepository<GantryRailClampRecord, Guid>;

public interface IGantryWindproofRecordRepository : IRepository<GantryWindproofRecord, Guid>;
