/*
 * Flash modes with explicit values: Off 0, On 1 and Auto 3.
 */
namespace ixdaNix {
    public enum CameraViewFlashMode
    {
        Off = 0,
        On = 1,
        Auto = 3
    }
}
