/*
 * Empty ABP module for the contracts assembly; it registers and configures nothing itself.
 */
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.Gantry;

public class GantryApplicationContractsModule : AbpModule
{
}
