/*
 * Saves a high-resolution PNG from the attached camera when End is pressed or TakeHiResShot is
 * called, and steps the time scale down with Home. The request flag can be set from either source
 * and is consumed in LateUpdate, which renders once and then clears it.
 */
using UnityEngine;
using System.IO;

[AddComponentMenu("Theft/System/ScreenShots") ]
public class HiResScreenShots : MonoBehaviour
{
    private bool takeHiResShot = false;

    public int resWidth = 5200;
    public int resHeight = 2550;

    public TextureFormat mode = TextureFormat.ARGB32;

    public string path = "D:/COLOR GAME/ScreenShots/Bird/screen_{1}x{2}_{3}.png";

    public string ScreenShotName(int width, int height)
    {
        // Placeholders are {0} data folder, {1} width, {2} height and {3} timestamp; the default
        // path leaves out {0}.
        return string.Format(path,
                             Application.dataPath,
                             width, height,
                             System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    public void TakeHiResShot()
    {
        takeHiResShot = true;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Home))
        {
            // Each press lowers the scale by 0.1 while it is above 0.1 and otherwise resets it to
            // 1, so 0.5 becomes 0.4.
            Time.timeScale = Time.timeScale > 0.1f ? Time.timeScale - 0.1f : 1;
        }
    }

    void LateUpdate()
    {

        takeHiResShot |= Input.GetKeyDown(KeyCode.End);
        if (takeHiResShot)
        {
            RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
            GetComponent<Camera>().targetTexture = rt;

            Texture2D screenShot = new Texture2D(resWidth, resHeight, mode, false);
            GetComponent<Camera>().Render();
            // ReadPixels copies from the active render texture, so rt must be made active after
            // rendering and before reading.
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
            GetComponent<Camera>().targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);
            byte[] bytes = screenShot.EncodeToPNG();
            Destroy(screenShot);
            string filename = ScreenShotName(resWidth, resHeight);
            File.WriteAllBytes(filename, bytes);
            Debug.Log(string.Format("Took screenshot to: {0}", filename));
            takeHiResShot = false;
        }
    }
}
