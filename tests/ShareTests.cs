/*
 * Plays one game to its end, then checks that the share panel shows a full-height saved
 * screenshot, that sharing passes its text and file URI to Android, and that the panel hides again
 * before the next game.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ShareTests : GameTest
{
    [Fact]
    public void GameOverScreenshotIsSharedAndHiddenOnNextPlay()
    {
        StartGame();
        PlayOneKillToGameOver();

        GameObject panel = NativeShare.Instance.uiParent.gameObject;
        string file = Path.Combine(dataPath, NativeShare.Instance.screenshotName);
        Assert.True(panel.activeInHierarchy);
        Assert.True(NativeShare.Instance.screenshotUIImage.gameObject.activeInHierarchy);
        Assert.Equal(Screen.height, NativeShare.Instance.screenshotUIImage.sprite.rect.height);
        Assert.True(File.Exists(file));

        Click("share");
        // Java calls are recorded as strings, so the share intent is matched by substring.
        Assert.Contains(AndroidJavaObject.calls, c => c.Contains("putExtra(android.intent.extra.TEXT, I cut down"));
        Assert.Contains(AndroidJavaObject.calls, c => c.Contains("parse(file://" + file + ")"));
        Assert.True(Printed("[share] \"I cut down"));

        Click("close tip");
        Host.Wait(1f);
        PlayToPreGame();
        Host.Wait(0.5f);
        Assert.False(panel.activeSelf);
    }
}
