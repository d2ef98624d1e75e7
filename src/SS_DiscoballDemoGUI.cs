using UnityEngine;

/// <summary>
/// The shadow demo scene's GUI: the fade, the overlay toggle and the way back to the menu are the
/// base's; the overlay, the demo's logo, is drawn here while it is visible.
/// </summary>
public class SS_DiscoballDemoGUI : SS_DemoGUI
{
    void OnGUI()
    {
        if (_visible)
            GUI.DrawTexture(new Rect(10f, 10f, 256f, 64f), Logo);
    }
}
