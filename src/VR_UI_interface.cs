/// <summary>
/// An element the VR pointer can hover, leave and click; VR_UI forwards the pointer's events to it.
/// </summary>
public interface VR_UI_interface
{
    bool Interactive { get; set; }

    void onHover();

    void onLeave();

    void Click();

    void UnClick();
}
