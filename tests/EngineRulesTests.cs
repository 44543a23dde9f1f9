/*
 * Checks engine behaviour the game's scripts depend on, each in a small scene built by
 * LoadTestScene rather than the full game. A delayed UIObject.Hide must leave the object active
 * until its tween ends, and Show must reach full scale while timeScale is 0. AudioManager's
 * delayed clip must not count frozen time. Instantiate must give a cloned enemy its own split,
 * model and mesh references while it keeps sharing the prefab's material.
 */
using UnityEngine;
using Xunit;

/// <summary>The engine rules the scripts rest on, through the game's own classes.</summary>
public class EngineRulesTests : GameTest
{
    [Fact]
    public void UIObjectHiddenWithDelayIsDeactivatedOnlyAfterItsTween()
    {
        UIObject element = null;
        LoadTestScene(() => element = new GameObject("panel").AddComponent<UIObject>());
        Host.Frame();

        // After 0.5 s the panel is still active and by 1 s it is off, so deactivation waits for
        // more than the delay alone.
        element.Hide(0.5f, true);
        Host.Wait(0.5f);
        Assert.True(element.gameObject.activeSelf);
        Host.Wait(0.5f);
        Assert.False(element.gameObject.activeSelf);
    }

    [Fact]
    public void UIObjectShowsWhileTimeIsFrozen()
    {
        UIObject element = null;
        LoadTestScene(() => { element = new GameObject("pause menu").AddComponent<UIObject>(); element.gameObject.SetActive(false); });
        // Time is frozen after the scene is built and before Show, so the show must run on
        // unscaled time to reach a scale of one.
        Time.timeScale = 0f;

        element.Show(0f, false);
        Host.Wait(1f);
        Assert.True(element.gameObject.activeSelf);
        Assert.Equal(Vector3.one, element.transform.localScale);
    }

    [Fact]
    public void WaitForSecondsDoesNotAdvanceWhileTimeScaleIsZero()
    {
        AudioManager audio = null;
        LoadTestScene(() =>
        {
            audio = new GameObject("audio").AddComponent<AudioManager>();
            audio.sfxAudioSource = audio.gameObject.AddComponent<AudioSource>();
            audio.gameplayEnd = new AudioClip("end jingle");
            audio.gameplayEndVolume = 1f;
        });

        audio.PlayClipAfterDelay(audio.gameplayEnd, 1f);
        // Two seconds of frozen frames must not count toward the 1 s delay; 1.1 s of normal time
        // afterwards does pass it.
        Time.timeScale = 0f;
        Host.Wait(2f);
        Assert.False(Printed("end jingle"));
        Time.timeScale = 1f;
        Host.Wait(1.1f);
        Assert.True(Printed("end jingle"));
    }

    [Fact]
    public void InstantiatedEnemyHasItsOwnSplitsAndModel()
    {
        EnemyHuman prefab = null;
        LoadTestScene(() =>
        {
            var root = new GameObject("enemy");
            // The root is inactive while built, so the components do not wake during setup, and
            // the clone must come out inactive as well.
            root.SetActive(false);
            prefab = root.AddComponent<EnemyHuman>();
            prefab.rigidbody = root.AddComponent<Rigidbody>();
            prefab.animator = root.AddComponent<Animator>();
            prefab.modelTransform = new GameObject("model").transform;
            prefab.modelTransform.parent = root.transform;
            prefab.meshToRematerial = prefab.modelTransform.gameObject.AddComponent<SkinnedMeshRenderer>();
            prefab.meshToRematerial.sharedMaterial = new Material("suit");
            var split = new GameObject("split").AddComponent<EnemySplitHumanDefault>();
            split.transform.parent = root.transform;
            split.splitPieceLeft = new GameObject("left").transform;
            split.splitPieceLeft.parent = split.transform;
            prefab.defaultSplit = split;
            prefab.splitMeshesToMaterial = new[] { split.splitPieceLeft.gameObject.AddComponent<MeshToRematerial>() };
        });

        // References into the prefab's own hierarchy must be remapped to the clone's objects,
        // while an asset like the shared material stays the same object.
        var copy = Object.Instantiate(prefab.gameObject).GetComponent<EnemyHuman>();

        Assert.NotSame(prefab.defaultSplit, copy.defaultSplit);
        Assert.Same(copy.transform, copy.defaultSplit.transform.parent);
        Assert.Same(copy.defaultSplit.transform, ((EnemySplitHumanDefault)copy.defaultSplit).splitPieceLeft.parent);
        Assert.Same(copy.modelTransform.parent, copy.transform);
        Assert.Same(copy.modelTransform.GetComponent<SkinnedMeshRenderer>(), copy.meshToRematerial);
        Assert.NotSame(prefab.splitMeshesToMaterial[0], copy.splitMeshesToMaterial[0]);
        Assert.Same(prefab.meshToRematerial.sharedMaterial, copy.meshToRematerial.sharedMaterial);
        Assert.False(copy.gameObject.activeSelf);
    }
}
