// Stand-in for 2D Toolkit's tk2dUIItem: the host presses it as a finger would (Simulate* methods).
using System;
using UnityEngine;

public struct tk2dUITouch
{
    public Vector2 position;
}

public class tk2dUIItem : MonoBehaviour
{
    // Handlers belong to the scene's scripts, not to the prefab: a copy starts with none.
    [field: NonSerialized] public event Action OnClick;
    [field: NonSerialized] public event Action<tk2dUIItem> OnUpUIItem;

    private tk2dUITouch _touch;

    public bool IsPressed { get; private set; }

    public tk2dUITouch Touch
    {
        get { return _touch; }
    }

    private bool CanBeTouched
    {
        get { return enabled && gameObject.activeInHierarchy; }
    }

    // Host-side: finger down on the item.
    public void SimulateDown(Vector2 screenPosition)
    {
        if (!CanBeTouched || IsPressed)
        {
            return;
        }
        IsPressed = true;
        _touch.position = screenPosition;
    }

    // Host-side: the pressing finger moves.
    public void SimulateMove(Vector2 screenPosition)
    {
        if (IsPressed)
        {
            _touch.position = screenPosition;
        }
    }

    // Host-side: finger lifted over the item. If the item was hidden or disabled meanwhile,
    // the finger is only released (no up, no click). A script error in a handler is logged, as Unity does.
    public void SimulateUp()
    {
        if (!IsPressed)
        {
            return;
        }
        if (CanBeTouched)
        {
            Engine.Act(this, "OnClick", () =>
            {
                if (OnUpUIItem != null) OnUpUIItem(this);
                if (OnClick != null) OnClick();
            });
        }
        IsPressed = false;
    }

    // Host-side: a tap at the current touch position.
    public void SimulateClick()
    {
        SimulateDown(_touch.position);
        SimulateUp();
    }
}
