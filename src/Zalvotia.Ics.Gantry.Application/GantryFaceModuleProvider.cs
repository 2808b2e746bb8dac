/*
 * Answers the face module's questions for the "Gantry" module code. Its settings hide health and
 * temperature but show KQ export. It reports no client groups and returns the distinct face ids
 * linked to Gantry clients.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalvotia.Ics.Face.Units;
using Zalvotia.Ics.Face.Web.Units;
using Zalvotia.Ics.Gantry.Clients;
using Volo.Abp.DependencyInjection;

namespace Zalvotia.Ics.Gantry;

public class GantryFaceModuleProvider: IFaceModuleProvider,IScopedDependency
{
    public string ModuleCode { get; } = "Gantry";
    /// <summary>
    /// This property has no setter or initializer, so it is always false.
    /// </summary>
    public bool ShowGroupList { get; }
    private readonly IGantryClientRepository _clientRepository;

    public GantryFaceModuleProvider(IGantryClientRepository clientRepository)
    {
        _clientRepository = clientRepository;
    }

    public Task<FaceModuleOptionsSettings> GetSettingsAsync()
    {
        return Task.FromResult(new FaceModuleOptionsSettings()
        {
            HealthVisible = false,
            TemperatureVisible = false,
            KQExportVisible = true
        });
    }

    public async Task<List<System.Guid>> GetClientGroupIdListAsync()
    {
        return new List<System.Guid>();
    }

    public async Task<List<System.Guid>> GetClientListAsync()
    {
        // Loads every client, and the filtering below runs in memory.
        var list = await _clientRepository.GetListAsync();

        // Clients without a FaceId are dropped, and grouping removes duplicates, so FaceIds A, A,
        // null and B yield [A, B]. Key cannot be null after the filter, so .Value does not throw.
        return list.Where(v => v.FaceId.HasValue).GroupBy(v => v.FaceId)
            .Select(v => v.Key!.Value).ToList();
    }
}
