/*
 * Static helpers for platform-dependent calls: saving a screenshot to screenshot.png (skipped on
 * iOS), and choosing a default language code, which is French on French systems and English
 * otherwise, and always English on iOS.
 */
using UnityEngine;

public class NativeLibrary
{
    public static void TakeScreenshot()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return;

        Application.CaptureScreenshot("screenshot.png");
        Debug.Log("Screenshot");
    }
    public static string GetDefaultLanguage()
    {
        if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            return "en";

        string ret = "en";
        if (Application.systemLanguage == SystemLanguage.French)
            ret = "fr";

        return ret;
    }
}
