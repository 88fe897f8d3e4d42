// Stand-in for 2D Toolkit's tk2dCamera, tk2dUITime and tk2dUIScrollableArea.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    public static tk2dCamera Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}

public static class tk2dUITime
{
    // The UI keeps its own clock, not slowed or stopped by Time.timeScale.
    public static float deltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public GameObject contentContainer;

    [SerializeField]
    private float _contentLength;

    public float ContentLength
    {
        get { return _contentLength; }
        set { _contentLength = Mathf.Max(0, value); }
    }
}
