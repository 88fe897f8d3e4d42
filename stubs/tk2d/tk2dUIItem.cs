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
    [field: NonSerialized] public event Action OnDown, OnUp, OnClick, OnRelease;
    [field: NonSerialized] public event Action<tk2dUIItem> OnDownUIItem, OnUpUIItem, OnClickUIItem, OnReleaseUIItem;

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
        if (OnDown != null) OnDown();
        if (OnDownUIItem != null) OnDownUIItem(this);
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
    // the finger is only released (no up, no click).
    public void SimulateUp()
    {
        if (!IsPressed)
        {
            return;
        }
        if (CanBeTouched)
        {
            if (OnUp != null) OnUp();
            if (OnUpUIItem != null) OnUpUIItem(this);
            if (OnClick != null) OnClick();
            if (OnClickUIItem != null) OnClickUIItem(this);
        }
        if (OnRelease != null) OnRelease();
        if (OnReleaseUIItem != null) OnReleaseUIItem(this);
        IsPressed = false;
    }

    // Host-side: a tap at the current touch position.
    public void SimulateClick()
    {
        SimulateDown(_touch.position);
        SimulateUp();
    }
}
