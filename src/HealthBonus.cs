/*
 * Pickup that plays the "LevelUp" sound when a sound manager exists and heals the player by Bonus
 * times the pickup multiplier, truncated to int.
 */
using Assets.Scripts.Gameplay;
using UnityEngine;

public class HealthBonus : BaseBonusObject
{

    public override void OnTriggered(GameObject gameObject)
    {
        if (SoundManager.SharedManager != null)
        {
            SoundManager.SharedManager.PlayEffect2D("LevelUp");
        }
		gameObject.GetComponent<PlayerController>().Heal((int)(Bonus * GameplayController.SharedGameManager.PickUpMultipler));
    }

    public override void Reset()
    {
        
    }
}
