namespace Sony.WirelessStudio;

/// <summary>
/// Channel plan the channel plan adviser starts from; Undefined (0) is none.
/// </summary>
public enum PlanType
{
    Undefined,
    DigitalStandardPowerPlan,
    DigitalHighDensityPowerPlan,
    AnalogPlan,
    UserDefinePlan,
    LOAD_FROM_CPA_FILE,
}
