using UnityEngine;

/// <summary>
/// Drag gesture fed by the touch on its tk2dUIItem (the menu map). delta is the finger's
/// movement in pixels since the previous frame times Sensitivity; zero while not pressed.
/// </summary>
public class TKRotate : MonoBehaviour
{
    public tk2dUIItem Item;
    public float Sensitivity = 0.1f;

    public Vector2 delta { get; private set; }
    public bool IsPressed { get; private set; }

    private Vector2 _lastPosition;

    void Awake()
    {
        if (Item == null)
        {
            Item = GetComponent<tk2dUIItem>();
        }
    }

    void Update()
    {
        if (Item != null && Item.IsPressed)
        {
            Vector2 current = Item.Touch.position;
            // The first pressed frame only records where the finger is.
            delta = IsPressed ? (current - _lastPosition) * Sensitivity : Vector2.zero;
            _lastPosition = current;
            IsPressed = true;
        }
        else
        {
            IsPressed = false;
            delta = Vector2.zero;
        }
    }
}
