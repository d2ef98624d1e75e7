/*
 * Abstract base for demo scene GUIs: each level load uncaps the frame rate, stops the screen from
 * sleeping and fades in from black. Escape fades out before loading the menu scene, and Menu or
 * Return toggles the protected _visible flag.
 */
using UnityEngine;

public abstract class SS_DemoGUI : MonoBehaviour
{
    public Texture2D Logo;
    protected bool _visible = true;

    protected virtual void OnLevelWasLoaded(int level)
    {
        Application.targetFrameRate = 10000;
        Screen.sleepTimeout = -1;

        SS_CameraFade.StartAlphaFade(Color.black, true, 0.5f, 0f);
    }

    protected virtual void OnDestroy()
    {
        Screen.sleepTimeout = -2;
    }

    protected virtual void Start()
    {
        useGUILayout = false;
    }

	protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            SS_CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0f, () => Application.LoadLevel("SS_Menu"));

        if (Input.GetKeyDown(KeyCode.Menu) || Input.GetKeyDown(KeyCode.Return))
            _visible = !_visible;
    }
}
