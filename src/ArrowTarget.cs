using Assets.Scripts.Gameplay;
using UnityEngine;

/// <summary>
/// Turns around the vertical axis to face the mode controller's target, and stays hidden while
/// there is none.
/// </summary>
public class ArrowTarget : BaseGameObject
{
    Vector3 _startPosition;
    bool _isEnabled = false;

    void Start()
    {
        _startPosition = CachedTransform.localPosition;
        if (GameplayController.SharedModeController.Target == null)
        {
            // Parks the arrow far outside the view while there is no target.
            CachedTransform.position = new Vector3(1000, -1000, 1000);
            _isEnabled = false;
        }
    }

	void FixedUpdate () 
    {
        // A target still waiting in the cache (enabled once when the pool is filled) is none.
        if (!_isEnabled && GameplayController.SharedModeController.Target != null && GameplayController.SharedModeController.Target.gameObject.activeInHierarchy)
        {
            // Restores the original local position each time a target shows up.
            CachedTransform.localPosition = _startPosition;
            _isEnabled = true;
        }

        if(GameplayController.SharedModeController.Target==null || !GameplayController.SharedModeController.Target.gameObject.activeInHierarchy)
        {
            // Parks the arrow again until the next target shows up.
            CachedTransform.position = new Vector3(1000, -1000, 1000);
            _isEnabled = false;
            return;
        }

        var lookPosition = GameplayController.SharedModeController.Target.position;
        // Flattening the height keeps the arrow turning horizontally only.
        lookPosition.y = CachedTransform.position.y;

        CachedTransform.LookAt(lookPosition);
	}
}
