/*
 * A pooled object that spins every fixed step and registers itself as the mode's Target when
 * enabled. On contact with a collider tagged TargetTag it plays a sound, returns to the cache and
 * notifies the mode controller.
 */
using Assets.Scripts.Gameplay;
using UnityEngine;

public class TargetObject : BaseGameObject
{
    public string TargetTag;
    public SpawnPoint Point;

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == TargetTag)
        {
            if (SoundManager.SharedManager != null)
            {
                SoundManager.SharedManager.PlayEffect2D("LevelUp");
            }
            ObjectsCache.SharedObjectsCache.DisableObject(gameObject);
            GameplayController.SharedModeController.ObjectTriggered(gameObject);
        }
    }

    public void FixedUpdate()
    {
        // Turns one degree about its own Y axis per fixed step.
        CachedTransform.Rotate(new Vector3(0, 1, 0));
    }

    public void Start()
    {
    }

    public void OnEnable()
    {
        if (GameplayController.SharedModeController != null)
            GameplayController.SharedModeController.Target = CachedTransform;
    }
}
