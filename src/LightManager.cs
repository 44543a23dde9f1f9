/*
 * Switches scene lighting between a gameplay setup and an end-game costume setup, reached through
 * a static Instance that each Awake sets to the newest object.
 */
using DG.Tweening;
using UnityEngine;

public class LightManager : MonoBehaviour
{
    public static LightManager Instance;
    public LayerMask everything, everythingButPlayer;
    public Light mainLight,costumeLight,costumeLightEnd;
    public Color gameplaylightColor;
    public Vector3 mainLightRotationGameplay;
    private void Awake()
    {
        Instance = this;
    }
    public void SetupForGameplay()
    {
        mainLight.cullingMask = everything;
        mainLight.transform.rotation = Quaternion.Euler(mainLightRotationGameplay);
        costumeLight.gameObject.SetActive(false);
        costumeLightEnd.gameObject.SetActive(false);
        mainLight.color = gameplaylightColor;
        // Tweens the global fog density to 0.014 over one second rather than setting it at once.
        DOTween.To(() => RenderSettings.fogDensity, x => RenderSettings.fogDensity = x, 0.014f,1f);
    }
    public void SetupForEndGameCostume()
    {
        // Only the culling mask and costume end light change here; rotation, color and fog keep
        // their gameplay values.
        mainLight.cullingMask = everythingButPlayer;
        costumeLightEnd.gameObject.SetActive(true);
    }
}
