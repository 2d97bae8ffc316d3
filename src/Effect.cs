/*
 * Plays a one-shot or looping visual effect at a point and hides it when its timer runs out. Play
 * restarts renderers, animators, random spins and particle systems; if a backup effect is set and
 * this one still has life left, the request goes to the backup instead, so effects can overlap.
 * Update counts life down and either replays or shuts off. LateUpdate sets each sprite's alpha
 * from the x scale of a matching transform that animations can drive.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A transform that each Play spins about y by a random angle between min and max.
/// </summary>
[Serializable]
public class RandomRotate
{
    public Transform tran;

    public float min;

    public float max;
}

[Serializable]
public class Effect : MonoBehaviour
{
    public float maxLife;

    public bool looping;

    public Transform myTransform;

    public Animator[] animators;

    public SpriteRenderer[] renderers;

    /// <summary>
    /// Alpha restored at Play, indexed like renderers.
    /// </summary>
    public float[] initialAlpha;

    /// <summary>
    /// Alpha sources indexed like renderers: LateUpdate copies localScale.x into alpha, and a null
    /// entry means alpha 1.
    /// </summary>
    public Transform[] alpha;

    public ParticleSystem[] particleSystems;

    public bool worldParticles;

    public RandomRotate[] randomRotation;

    /// <summary>
    /// On non-looping expiry, the effect is moved to (-10, 0, -10).
    /// </summary>
    public bool throwOffScreen;

    public Effect backupEffect;

    public bool swipe;

    /// <summary>
    /// Seconds left: -1 makes Update skip the countdown, and 0 or less means finished.
    /// </summary>
    private float life;

    public Effect()
    {
        maxLife = 1;
    }

    public virtual void Awake()
    {
        if (!myTransform)
            myTransform = transform;
        // Starts disabled, so Update and LateUpdate only run once Play enables it.
        enabled = false;
        StartCoroutine_Auto(disableAnimators());
    }

    public virtual IEnumerator disableAnimators()
    {
        // Idle effects have their animators switched off after 0.2 seconds.
        yield return new WaitForSeconds(0.2f);
        // An effect already playing keeps its animators running.
        if (enabled)
            yield break;
        for (int index = 0; index < animators.Length; index++)
        {
            animators[index].enabled = false;
        }
    }

    public virtual void Play(Vector3 where)
    {
        int index;
        // Life above 0 means still playing: the backup gets this effect's y rotation and plays
        // instead, while this effect keeps running untouched.
        if (backupEffect && !(life <= 0))
        {
            Vector3 angles = backupEffect.myTransform.localEulerAngles;
            angles.y = myTransform.localEulerAngles.y;
            backupEffect.myTransform.localEulerAngles = angles;
            backupEffect.Play(where);
        }
        else
        {
            // Life restarts at maxLife, 1 second by default.
            life = maxLife;
            enabled = true;
            myTransform.position = where;
            for (index = 0; index < renderers.Length; index++)
            {
                if (renderers[index])
                {
                    renderers[index].enabled = true;
                    Color color = renderers[index].color;
                    color.a = initialAlpha[index];
                    renderers[index].color = color;
                }
            }
            for (index = 0; index < animators.Length; index++)
            {
                animators[index].enabled = true;
                // Restarts the "effect" state on layer 0 from normalized time 0.
                animators[index].Play("effect", 0, 0);
            }
            for (index = 0; index < randomRotation.Length; index++)
            {
                Vector3 angles = randomRotation[index].tran.localEulerAngles;
                // y is zeroed first, so spins don't build up across plays.
                angles.y = 0;
                randomRotation[index].tran.localEulerAngles = angles;
                randomRotation[index].tran.Rotate(new Vector3(0, UnityEngine.Random.Range(randomRotation[index].min, randomRotation[index].max), 0));
            }
            for (index = 0; index < particleSystems.Length; index++)
            {
                // Stop and Clear drop the previous run's particles before the new burst.
                particleSystems[index].Stop();
                particleSystems[index].Clear();
                particleSystems[index].Play();
                if (worldParticles)
                    particleSystems[index].transform.position = where - new Vector3(0, 0.3f, 0);
            }
        }
    }

    public virtual void Stop()
    {
        // Life 0 also makes the next Play skip the backup.
        life = 0;
        enabled = false;
        for (int index = 0; index < renderers.Length; index++)
        {
            if (renderers[index])
                renderers[index].enabled = false;
        }
        for (int index2 = 0; index2 < animators.Length; index2++)
        {
            animators[index2].enabled = false;
        }
        for (int index3 = 0; index3 < particleSystems.Length; index3++)
        {
            particleSystems[index3].Stop();
        }
    }

    public virtual void Update()
    {
        if (life != -1)
        {
            life -= Time.deltaTime;
            // At zero, a looping effect replays in place; otherwise animators and renderers are
            // hidden and the component disables itself, leaving particle systems as they are.
            if (!(life > 0))
            {
                if (looping)
                    Play(myTransform.position);
                else
                {
                    if (throwOffScreen)
                        myTransform.position = new Vector3(-10, 0, -10);
                    for (int index = 0; index < animators.Length; index++)
                    {
                        animators[index].enabled = false;
                    }
                    for (int index2 = 0; index2 < renderers.Length; index2++)
                    {
                        if (renderers[index2])
                            renderers[index2].enabled = false;
                    }
                    enabled = false;
                }
            }
        }
    }

    public virtual void LateUpdate()
    {
        for (int index = 0; index < renderers.Length; index++)
        {
            if (renderers[index] && alpha[index])
            {
                Color color = renderers[index].color;
                // A scale x of 0.4 makes the sprite 40% opaque.
                color.a = alpha[index].localScale.x;
                renderers[index].color = color;
            }
            else if (renderers[index] && alpha[index] == null)
            {
                Color color = renderers[index].color;
                color.a = 1;
                renderers[index].color = color;
            }
        }
    }
}
