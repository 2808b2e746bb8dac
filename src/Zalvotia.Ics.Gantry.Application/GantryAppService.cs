/*
 * Base class for the module's application services; it points localization at GantryResource and
 * object mapping at GantryApplicationModule.
 */
using Zalvotia.Ics.Gantry.Localization;
using Volo.Abp.Application.Services;

namespace Zalvotia.Ics.Gantry;

public abstract class GantryAppService : ApplicationService
{
    protected GantryAppService()
    {
        LocalizationResource = typeof(GantryResource);
        ObjectMapperContext = typeof(GantryApplicationModule);
    }
}
