/// <summary>
/// Represents a value that is being checked by scanner.
/// </summary>
public enum eSlider
{
    /// <summary>
    /// Sound interface volume.
    /// </summary>
    volumeInterface,

    /// <summary>
    /// Sound battle volume.
    /// </summary>
    volumeBattle,

    /// <summary>
    /// Music volume.
    /// </summary>
    volumeMusic,

    /// <summary>
    /// Scope zoom.
    /// </summary>
    scopeZoom,

    /// <summary>
    /// Temporary value.
    /// </summary>
    tmp,

    /// <summary>
    /// A graphics quality.
    /// </summary>
    graphicsQuality,

    /// <summary>
    /// A current resolution index.
    /// </summary>
    resolution,

    /// <summary>
    /// Zoom sensitivity.
    /// </summary>
    zoomSensitivity,

    /// <summary>
    /// Sensitivity of accelerometer.
    /// </summary>
    accelerometerSensitivity,

    /// <summary>
    /// Total number of values.
    /// </summary>
    num,
}
