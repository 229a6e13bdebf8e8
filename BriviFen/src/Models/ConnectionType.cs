/*
 * Holds the device classification enums: the link a device was found on, its product family, its
 * firmware targets and the core library device type.
 */
namespace BriviFen.Models
{
    public enum ConnectionType
    {
        USB,
        WIFI,
        BLE,
        Serial
    }

    public enum DeviceType
    {
        OTHER,
        GEMINI,
        ROMULUS,
        ROVER,
        REX
    }

    public enum FirmwareTarget
    {
        Unknown,
        Engine,
        CameraMainBoard,
        Aptina,
        VLCM
    }

    /// <summary>
    /// Every member has an explicit number, running from 0 to 20 without gaps, so reordering the
    /// members keeps each value. Unknown is 0, which is also the value of
    /// default(CoreLibrary_DeviceType).
    /// </summary>
    public enum CoreLibrary_DeviceType
    {
        Unknown = 0,
        Mir320Engine = 1,
        Mir320EngineItar = 2,
        GeminiCamera = 3,
        Mir320EngineRev2 = 4,
        Mir640TeledyneDalsaEngine = 5,
        Mir320TdProbeCard = 6,
        AuroraEngine = 7,
        AuroraDebugEngine = 8,
        CinderEngine = 9,
        CinderEngineItar = 10,
        CinderCamera = 11,
        ProvidenceEngine = 12,
        ProvidenceCamera = 13,
        Mir640DrsU6800Engine = 14,
        MirHpBaeAthena2 = 15,
        Cinder640BaeEngine = 16,
        Cinder640BaeCamera = 17,
        FocusMotorSandbox = 18,
        SecureCinder320Engine = 19,
        SecureCinder320Camera = 20
    }
}
