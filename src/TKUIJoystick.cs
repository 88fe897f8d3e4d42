using UnityEngine;

/// <summary>
/// On-screen joystick fed by the touch on its tk2dUIItem. position is the finger's offset from
/// where it went down, divided by Radius and held to length 1; zero while not pressed.
/// </summary>
public class TKUIJoystick : MonoBehaviour
{
    public tk2dUIItem Item;
    public float Radius = 100.0f;

    public Vector2 position { get; private set; }
    public Vector2 delta { get; private set; }
    public bool IsPressed { get; private set; }

    private Vector2 _downPosition;

    void Awake()
    {
        if (Item == null)
        {
            Item = GetComponent<tk2dUIItem>();
        }
    }

    void Update()
    {
        Vector2 previous = position;
        if (Item != null && Item.IsPressed)
        {
            if (!IsPressed)
            {
                IsPressed = true;
                _downPosition = Item.Touch.position;
            }

            // For example, 150 pixels right with Radius 100 gives (1, 0).
            Vector2 offset = (Item.Touch.position - _downPosition) / Radius;
            if (offset.magnitude > 1.0f)
            {
                offset = offset.normalized;
            }
            position = offset;
        }
        else
        {
            IsPressed = false;
            position = Vector2.zero;
        }
        delta = position - previous;
    }
}
