/*
 * Base for spinning pickups. A collider tagged TargetTag triggers the subclass effect, one-time
 * pickups are disabled through the object cache, the spawn point starts counting down, and the
 * mode controller is told.
 */
using UnityEngine;
using Assets.Scripts.Gameplay;

public abstract class BaseBonusObject : BaseGameObject
{
    public string TargetTag;
    public bool IsOneTime;
    public int Bonus;
    public SpawnPoint Point;


    public abstract void OnTriggered(GameObject gameObject);
    
    public abstract void Reset();
    
    public void OnTriggerEnter(Collider other)
    {
        
        if (other.tag != TargetTag)
        {
            return;
        }
        OnTriggered(other.gameObject);
        if (IsOneTime)
        {
            ObjectsCache.SharedObjectsCache.DisableObject(gameObject);
        }
        Point.IsCountdown = true;
        GameplayController.SharedModeController.BonusTriggered(gameObject);
    }

    public void FixedUpdate()
    {
        // Turns one degree about Y per physics step.
        CachedTransform.Rotate(new Vector3(0.0f, 1.0f, 0.0f));
    }
}
