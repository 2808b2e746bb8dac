/*
 * Runs on every change of a gantry client entity. If the client is not deleted, it rejects the
 * change when another client in any tenant already uses its DeviceNo. It then binds the client's
 * FaceId to it, when one is set. Last, it evicts the cached client keyed by DeviceNo in the
 * no-tenant scope. A thrown UserFriendlyException stops the handler before the bind and cache
 * steps.
 */
using Zalvotia.Ics.Gantry.Clients;
using Zalvotia.Ics.Gantry.Localization;
using Zalvotia.Ics.Face.Clients;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

using System.Threading.Tasks;
using Volo.Abp;
using Volo.Abp.Caching;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities.Events;
using Volo.Abp.EventBus;
using Volo.Abp.MultiTenancy;

namespace Zalvotia.Ics.Gantry.LocalEventHandlers;

public class GantryClientLocalEventHandler : ILocalEventHandler<EntityChangedEventData<GantryClient>>, ITransientDependency
{
    private readonly IStringLocalizer L;
    private readonly ICurrentTenant CurrentTenant;
    private readonly IDataFilter DataFilter;
    private readonly IFaceClientAppService _faceClientAppService;
    private readonly IDistributedCache<GantryClient> _clientCache;
    private readonly IGantryClientRepository _clientRepository;

    public GantryClientLocalEventHandler(IStringLocalizerFactory stringLocalizerFactory, ICurrentTenant currentTenant, IDataFilter dataFilter, IFaceClientAppService faceClientAppService
        , IDistributedCache<GantryClient> clientCache, IGantryClientRepository clientRepository)
    {
        L = stringLocalizerFactory.Create(typeof(GantryResource));
        CurrentTenant = currentTenant;
        DataFilter = dataFilter;
        _faceClientAppService = faceClientAppService;
        _clientCache = clientCache;
        _clientRepository = clientRepository;
    }

    public async Task HandleEventAsync(EntityChangedEventData<GantryClient> eventData)
    {
        var entity = eventData.Entity;
        if (!entity.IsDeleted)
        {
            // The multi-tenant filter is turned off so the uniqueness check covers clients of
            // every tenant, not only the current one.
            using (DataFilter.Disable<IMultiTenant>())
            {
                // The entity's own Id is excluded, so saving a client again under an unchanged
                // DeviceNo does not count as a clash with itself.
                if (await _clientRepository.AnyAsync(x => x.DeviceNo == entity.DeviceNo && x.Id != entity.Id))
                {
                    // The localized message receives the clashing DeviceNo as its argument, and
                    // the exception is logged at Warning level.
                    throw new UserFriendlyException(L["GantryClientDeviceNoOccupied", entity.DeviceNo], logLevel: LogLevel.Warning);
                }
            }
        }
        if (entity.FaceId != null)
        {
            await _faceClientAppService.BindAsync(entity.FaceId, "Gantry", entity.Id);
        }

        // The tenant is switched to none so the removed key is the one built without a tenant,
        // whichever tenant raised the event.
        using (CurrentTenant.Change(null))
        {
            await _clientCache.RemoveAsync(entity.DeviceNo);
        }
    }
}
