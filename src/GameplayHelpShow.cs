/*
 * Hides this help once a level result has just been shown or more than five levels are completed.
 */
using UnityEngine;

public class GameplayHelpShow : MonoBehaviour {

	void Start () {
		if(TemporaryInformation.SharedInformation.CompleteWindowShow || PlayerInformation.SharedInformation.CompletedLevelsCount > 5)
			gameObject.SetActive(false);
	}
}
