/*
 * Captures the screen into a texture for an in-game preview, saves a PNG copy under the persistent
 * data path and shares that file through an Android send intent. TakeScreenShot is a coroutine
 * that reads the pixels and saves the file. After a delay it shows the preview and, at game over,
 * scales in the share panel. SaveScreenshot keeps only the newest saved file by deleting the one
 * named in PlayerPrefs. ShareScreenshotWithText uses the name from the last TakeScreenShot, so
 * that coroutine has to have run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using DG.Tweening;

public class NativeShare : MonoBehaviour
{
    public static NativeShare Instance;
#pragma warning disable 0649
    public string screenshotName;
    public Image screenshotUIImage;
    public RectTransform uiParent;
    Texture2D screenshotTexture;
    string lastImageTaken;

    void Awake()
    {
        Instance = this;
    }


    public IEnumerator TakeScreenShot(float delayOnShow)
    {
        // Waiting for the end of the frame lets ReadPixels copy the fully rendered frame.
        yield return new WaitForEndOfFrame();
        screenshotName = "Handbrake" + Time.time.ToString() ;
        // Dots are stripped from the time, so a time of 12.5 gives Handbrake125.png.
        screenshotName = screenshotName.Replace(".", string.Empty);
        screenshotName += ".png";

        // The previous screenshot's texture and sprite are released before a new one is made.
        if (screenshotTexture)
        {
            Destroy(screenshotUIImage.sprite);
            Destroy(screenshotTexture);
        }
        screenshotTexture = new Texture2D(Screen.width, Screen.height);
        // ReadPixels fills only the texture's CPU copy. Apply, after the delay, uploads it so the
        // sprite can display it.
        screenshotTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);

        SaveScreenshot(screenshotName);

        yield return new WaitForSeconds(delayOnShow);
        screenshotTexture.Apply();
        screenshotUIImage.sprite = Sprite.Create(screenshotTexture, new Rect(0f, 0f, screenshotTexture.width, screenshotTexture.height), new Vector2(0.5f, 0.5f));
        screenshotUIImage.SetAllDirty();
        screenshotUIImage.gameObject.SetActive(true);


        if (GameManager.Instance.gameState == GameManager.GameState.gameOver)
        {
            uiParent.gameObject.SetActive(true);
            uiParent.DOScale(1f, 0.5f);
        }
    }

    void SaveScreenshot(string filename)
    {
        if(Application.isMobilePlatform)
        {
            // On mobile, Unity saves a bare filename under the persistent data path. Both branches
            // therefore write to the folder that ShareScreenshotWithText reads from.
            ScreenCapture.CaptureScreenshot(filename);
        }
        else
        {
            ScreenCapture.CaptureScreenshot(Application.persistentDataPath + "/" + filename);
        }
        
        //delete last screenshot
        lastImageTaken = PlayerPrefs.GetString("lastImageTaken");
        if (lastImageTaken != string.Empty)
        {
            string path = Application.persistentDataPath + "/" + lastImageTaken;
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        // The new name is stored so that the next call deletes this file.
        PlayerPrefs.SetString("lastImageTaken", filename);
    }

    public void HideScreenshot(float delay)
    {
        // The panel scales to zero after the delay and is deactivated when the tween completes.
        uiParent.DOScale(0f, 0.5f).SetDelay(delay).OnComplete(DeactivateScreenshot);
    }

    public void DeactivateScreenshot()
    {
        screenshotUIImage.gameObject.SetActive(false);
        uiParent.gameObject.SetActive(false);
    }

    public void ShareScreenshotWithText(string text)
    {
        string imagePath = Application.persistentDataPath + "/" + screenshotName;
        Share(text, imagePath, string.Empty);

    }

    /// <summary>
    /// Builds an ACTION_SEND intent that carries the image as a file URI and the text as
    /// EXTRA_TEXT. It then starts the intent from Unity's current activity, wrapped in a chooser
    /// titled with subject.
    /// </summary>
    public void Share(string shareText, string imagePath, string url, string subject = "")
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);

        intentObject.Call<AndroidJavaObject>("setType", "image/png");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currenActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);
        currenActivity.Call("startActivity", chooser);
    }
}
