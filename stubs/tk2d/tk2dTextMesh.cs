// Stand-in for 2D Toolkit's tk2dTextMesh: keeps its text and colour (nothing is drawn).
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
    public Color color = Color.white;

    // Host-side: the text and colour as of the last Commit.
    public string CommittedText { get; private set; }
    public Color CommittedColor { get; private set; }

    public void Commit()
    {
        CommittedText = text;
        CommittedColor = color;
    }
}
