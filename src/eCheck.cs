/// <summary>
/// Represents a flag of cheats which is being checked by scanner.
/// </summary>
public enum eCheck
{
    /// <summary>
    /// Sound interface is switched off.
    /// </summary>
    soundInterface,

    /// <summary>
    /// Sound in battle is switched off.
    /// </summary>
    soundBattle,

    /// <summary>
    /// Music is switched off.
    /// </summary>
    music,

    /// <summary>
    /// Smoke is switched off.
    /// </summary>
    smoke,

    /// <summary>
    /// Rain is switched off.
    /// </summary>
    rain,

    /// <summary>
    /// Controls with an accelerometer are off.
    /// </summary>
    controlAcc,

    /// <summary>
    /// Sailing at an optimal angle is off.
    /// </summary>
    sailOptimal,

    /// <summary>
    /// All flags are turned off.
    /// </summary>
    allFlags,

    /// <summary>
    /// Auto fire is turned on.
    /// </summary>
    autoFire,

    /// <summary>
    /// Showing of steering wheel controls is turned on.
    /// </summary>
    showKbdSteeringWheel,

    /// <summary>
    /// Showing mouse tooltips is on.
    /// </summary>
    showMouseTooltips,

    /// <summary>
    /// Showing screenshot button in the port area is on.
    /// </summary>
    showScreenshotButtonInPorts,

    /// <summary>
    /// Total number of flags.
    /// </summary>
    num,
}
