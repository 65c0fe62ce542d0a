using UnityEngine;

public class GUILogo : MonoBehaviour
{
    public Texture2D talrofenLogo;
    public Texture2D fadeTexture;

    private float introFade;

    void Update()
    {
        // Do delta time in update, not OnGUI to get a timer that doesn't speed up and slow down with framerate
        if (introFade < 1)
        {
            // Reaches 1 after five seconds.
            introFade += Time.deltaTime / 5f;
        }
        else if (introFade != 1)
        {
            // Clamped to exactly 1 so the != 1 check in OnGUI stops drawing the fade.
            introFade = 1;
        }
    }

    void OnGUI()
    {
        GUI.depth = 0;
        // 768 wide and centred horizontally. The top sits 384 above screen centre.
        GUI.DrawTexture(new Rect(Screen.width / 2 - 384, Screen.height / 2 - 384, 768, 256), talrofenLogo);

        // Fade out black image
        Color guiColor = GUI.color;

        if (introFade != 1)
        {
            Color fadeColor = guiColor;
            fadeColor.a = 1f - introFade;
            GUI.color = fadeColor;

            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
        }

        GUI.color = guiColor;
    }
}
