using System.Collections;
using UnityEngine;

/// <summary>
/// Shows a success or error message for some seconds.
/// </summary>
public class StatusBar : MonoBehaviour
{
    public static StatusBar SharedBar;

    public tk2dTextMesh BarText;

    private int _shownCount;

    void Awake()
    {
        SharedBar = this;
        BarText.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (SharedBar == this)
        {
            SharedBar = null;
        }
    }

    public void ShowBar(BarStatus status, string text, float seconds)
    {
        Debug.Log("StatusBar " + status + ": " + text);

        BarText.text = text;
        BarText.color = status == BarStatus.Error ? Color.red : (status == BarStatus.Success ? Color.green : Color.white);
        BarText.Commit();
        BarText.gameObject.SetActive(true);
        _shownCount++;
        StartCoroutine(Hide(_shownCount, seconds));
    }

    /// <summary>
    /// Hides the bar unless a newer message replaced this one meanwhile.
    /// </summary>
    private IEnumerator Hide(int shown, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        if (shown == _shownCount)
        {
            BarText.gameObject.SetActive(false);
        }
    }
}
