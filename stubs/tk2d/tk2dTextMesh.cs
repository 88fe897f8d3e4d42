// Stand-in for 2D Toolkit's tk2dTextMesh: keeps its text and colour (nothing is drawn).
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
    public Color color = Color.white;

    // Nothing is drawn, so there is nothing to rebuild.
    public void Commit()
    {
    }
}
