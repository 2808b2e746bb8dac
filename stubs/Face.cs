// Stand-in for the maker's Zalvotia.Ics.Face module: the provider contract that a module hands it, and the binding of face devices, kept in memory for the life of the program.
using Volo.Abp.DependencyInjection;
using Zalvotia.Ics.Face.Web.Units;

namespace Zalvotia.Ics.Face.Web.Units
{
    public class FaceModuleOptionsSettings
    {
        public bool HealthVisible { get; set; }
        public bool TemperatureVisible { get; set; }
        public bool KQExportVisible { get; set; }
    }
}

namespace Zalvotia.Ics.Face.Units
{
    public interface IFaceModuleProvider
    {
        string ModuleCode { get; }
        bool ShowGroupList { get; }
        Task<FaceModuleOptionsSettings> GetSettingsAsync();
        Task<List<Guid>> GetClientGroupIdListAsync();
        Task<List<Guid>> GetClientListAsync();
    }
}

namespace Zalvotia.Ics.Face.Clients
{
    public interface IFaceClientAppService
    {
        Task BindAsync(Guid? faceId, string moduleCode, Guid clientId);
    }

    public class FaceClientAppService : IFaceClientAppService, ISingletonDependency
    {
        public Dictionary<Guid, (string ModuleCode, Guid ClientId)> Bindings { get; } = [];

        public Task BindAsync(Guid? faceId, string moduleCode, Guid clientId)
        {
            Bindings[faceId!.Value] = (moduleCode, clientId);
            return Task.CompletedTask;
        }
    }
}
