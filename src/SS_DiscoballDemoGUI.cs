/// <summary>
/// The shadow demo scene's GUI: the fade, the overlay toggle and the way back to the menu are all the
/// base's.
/// </summary>
public class SS_DiscoballDemoGUI : SS_DemoGUI
{
}
