/// <summary>
/// Display modes numbered 0 to 3; None aliases Read, and DoNotShow is 4.
/// </summary>
public enum DisplayMode {
    Read,
    ViewFromBackground,
    ViewFromForeground,
    ViewWithoutAction,
    None = Read,
    DoNotShow = 4
}
