using UnityEngine;

/// <summary>
/// Проверяет во время запуска была ли авторизация
/// </summary>
public class SocialLogin : MonoBehaviour
{
    private void Start()
    {
        // Runs once, when this object first starts.
        Assets.Scripts.Social.SocialHelper.CheckAction(false, null, null);
    }
}
