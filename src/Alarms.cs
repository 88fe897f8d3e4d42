using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flashes a text mesh to draw the eye, e.g. red on a counter when money is short.
/// </summary>
public class Alarms
{
    private static readonly HashSet<tk2dTextMesh> _flashing = new HashSet<tk2dTextMesh>();

    public IEnumerator NoMoney(tk2dTextMesh text, Color color, float interval, int times)
    {
        return NoMoneyAnimation(text, color, interval, times);
    }

    /// <summary>
    /// Shows color for interval seconds, then the original colour for interval seconds, times
    /// times, and leaves the original colour. A text that is already flashing is left alone, so
    /// the flash never takes its colour for the original.
    /// </summary>
    public static IEnumerator NoMoneyAnimation(tk2dTextMesh text, Color color, float interval, int times)
    {
        if (text == null || !_flashing.Add(text))
        {
            yield break;
        }

        Color original = text.color;
        for (int i = 0; i < times; i++)
        {
            text.color = color;
            text.Commit();
            yield return new WaitForSeconds(interval);
            text.color = original;
            text.Commit();
            yield return new WaitForSeconds(interval);
        }

        text.color = original;
        text.Commit();
        _flashing.Remove(text);
    }
}
