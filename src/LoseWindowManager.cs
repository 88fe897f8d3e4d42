using UnityEngine;

/// <summary>
/// The revive window. GameplayController binds its lose and revive buttons.
/// </summary>
public class LoseWindowManager : MonoBehaviour
{
    public GameObject Window;
    public tk2dUIItem LoseButton;
    public tk2dUIItem ReviveButton;

    public void Show()
    {
        Window.SetActive(true);
    }

    public void Close()
    {
        Window.SetActive(false);
    }
}
