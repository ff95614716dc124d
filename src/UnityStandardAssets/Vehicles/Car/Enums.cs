/// <summary>
/// Declares small enums for animation state, drive type, item effect, path type and speed unit,
/// then repeats the drive type (adding a six-wheel member) and the speed unit inside a namespace.
/// </summary>
public enum AnimationState
{
    idle1 = 0,
    walk = 1,
    run = 2,
}

internal enum CarDriveType
{
    FrontWheelDrive = 0,
    RearWheelDrive = 1,
    FourWheelDrive = 2,
}

public enum ItemEffect
{
    Pulsing = 0,
    Fade = 1,
    None = 2,
}

public enum PathType
{
    PeoplePath = 0,
    VehiclePath = 1,
    BcyclesGyroPath = 2,
}

internal enum SpeedType
{
    MPH = 0,
    KPH = 1,
}

namespace UnityStandardAssets.Vehicles.Car
{
    /// <summary>
    /// Code inside this namespace resolves CarDriveType to this enum rather than the global one, so
    /// SixWheelDrive is available there.
    /// </summary>
    internal enum CarDriveType
    {
        FrontWheelDrive = 0,
        RearWheelDrive = 1,
        FourWheelDrive = 2,
        SixWheelDrive = 3,
    }

    internal enum SpeedType
    {
        MPH = 0,
        KPH = 1,
    }
}
