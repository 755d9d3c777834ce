/*
 * Opens the game's social and store pages and shares a screenshot. Start builds the store link
 * from the app identifier, so RateGame relies on Start having run. ShareGame captures the screen,
 * saves it as a PNG in the temporary cache and passes the file, with a subject and text, to the
 * NativeShare plugin.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SocialController : MonoBehaviour
{
    public string iOSAppID = "";

    private const string RatingURLIOS = "itms://itunes.apple.com/us/app/apple-store/id{0}?mt=8";
    private const string RatingURLAndroid = "http://play.google.com/store/apps/details?id={0}";
    string url;


    public void Start()
    {
        url = string.Format(RatingURLAndroid, Application.identifier);

    }
    public void OpenFacebookPage()
    {
        Application.OpenURL("https://www.facebook.com/Sample-Studio-0000000000000000");
    }

    public void OpenInstaPage()
    {
        Application.OpenURL("https://www.instagram.com/sample_studio/");
    }

    
    public void RateGame()
    {
            Application.OpenURL(url);
    }
   
    public void ShareGame()
    {
        StartCoroutine(TakeSSAndShare());
    }
    IEnumerator TakeSSAndShare()
    {
        // Waits until the frame is drawn so that ReadPixels copies the finished image.
        yield return new WaitForEndOfFrame();

        // The texture is RGB without alpha, has no mipmaps and is the full screen size.
        Texture2D ss = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        ss.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        ss.Apply();

        string filePath = Path.Combine(Application.temporaryCachePath, "shared img.png");
        // Each share overwrites the same file in the temporary cache.
        File.WriteAllBytes(filePath, ss.EncodeToPNG());

        // To avoid memory leaks
        Destroy(ss);

        new NativeShare().AddFile(filePath).SetSubject("I'm playing this awesome game!")
            .SetText("Merge Archer: Tower Defense").Share();
    }
}
