/// <summary>
/// Index of each vehicle parameter in startParams, upgrades and upgradeParams, in the order of
/// Bot.SetStartParams.
/// </summary>
public enum VehicleParamType
{
    Armor,
    Defence,
    Damage,
    ReloadingTime,
    DetectedRadius
}
