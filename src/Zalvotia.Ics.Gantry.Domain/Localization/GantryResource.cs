namespace Zalvotia.Ics.Gantry.Localization;

/// <summary>
/// 钢丝绳夹座 本地化资源
/// </summary>
public class GantryResource
{
}
