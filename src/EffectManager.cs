/*
 * Scene-wide effect player reached through the static Instance: it reuses one instance of each
 * effect, moving it to the requested position and replaying it.
 */
using UnityEngine;

public class EffectManager : MonoBehaviour 
{
    public static EffectManager Instance;

    public ParticleSystem bloodSplatter;
    public ParticleSystem parryHit;
    public SlashEffect slashEffect;

    public Transform fireworkParent;
    public Firework[] fireworks;

    void Awake()
    {
        Instance = this;
    }

    public void PlayBloodySplatter(Vector3 position)
    {
        PlayEffect(bloodSplatter, position);
    }

    public void PlayParryHit(Vector3 position)
    {
        PlayEffect(parryHit, position);
    }

    public void PlayFireworks(Vector3 position)
    {
        fireworkParent.position = position;
        // Each firework gets its own random delay between 0.25 and 1 second, so the burst is
        // staggered.
        for(int i = 0; i < fireworks.Length; i++)
        {
            float delay = Random.Range(0.25f, 1f);
            fireworks[i].PlayAfterDelay(delay);
        }
    }

    public void PlaySwordSwipe(Vector3 position, Direction direction, AttackColor color)
    {
        slashEffect.SetRotation(direction);
        slashEffect.transform.position = position;
        // Turning the object off and then on forces a fresh activation even if it is already
        // showing.
        slashEffect.gameObject.SetActive(false);
        slashEffect.gameObject.SetActive(true);
        slashEffect.SetColor(color);

    }

    void PlayEffect(ParticleSystem particleToPlay, Vector3 position)
    {
        particleToPlay.transform.position = position;
        particleToPlay.Play();
    }

    void Update()
    {
        // Pressing M plays the parry-hit effect at the player's position.
        if (Input.GetKeyDown(KeyCode.M))
        {
            PlayParryHit(GameManager.Instance.player.trans.position);
        }
    }
}
