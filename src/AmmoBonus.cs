/*
 * Pickup that plays the "LevelUp" sound when a sound manager exists and adds ammo equal to Bonus
 * times the pickup multiplier, truncated to int.
 */
using Assets.Scripts.Gameplay;
using UnityEngine;

 public class AmmoBonus : BaseBonusObject
{

    public override void OnTriggered(GameObject gameObject)
    {
        if (SoundManager.SharedManager != null)
        {
            SoundManager.SharedManager.PlayEffect2D("LevelUp");
        }
		gameObject.GetComponent<PlayerController>().Weapon.AddAmmo((int)(Bonus * GameplayController.SharedGameManager.PickUpMultipler));
    }

    public override void Reset()
    {

    }
}
