/*
 * Wires the Gantry application layer. It registers AutoMapper as this module's object mapper,
 * loads the Profile maps from this assembly, and publishes distributed entity events for
 * GantryClient.
 */
using Microsoft.Extensions.DependencyInjection;
using Zalvotia.Ics.Gantry.Clients;
using Zalvotia.Ics.OrganizationUnit;
using Volo.Abp.AutoMapper;
using Volo.Abp.Application;
using Volo.Abp.Modularity;
using Volo.Abp.Domain.Entities.Events.Distributed;
using Zalvotia.Ics.Gantry.Clients.Etos;

namespace Zalvotia.Ics.Gantry;

[DependsOn(typeof(GantryDomainModule),
    typeof(GantryApplicationContractsModule),
    typeof(AbpDddApplicationModule), 
    typeof(OrganizationUnitApplicationContractsModule), 
    typeof(OrganizationUnitApplicationModule), 
    typeof(AbpAutoMapperModule))]
public class GantryApplicationModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddAutoMapperObjectMapper<GantryApplicationModule>();
        Configure<AbpAutoMapperOptions>(options =>
        {
            // With validate set to false, AutoMapper configuration validation is skipped, so an
            // unmapped destination member does not fail startup.
            options.AddMaps<GantryApplicationModule>(validate: false);
        });

        Configure<AbpDistributedEntityEventOptions>(options =>
        {
            // Selecting GantryClient makes its entity changes raise distributed events. The Eto
            // mapping sends them as GantryClientEto, using the map in the profile.
            options.AutoEventSelectors.Add<GantryClient>();
            options.EtoMappings.Add<GantryClient, GantryClientEto>();
        });
    }
}
