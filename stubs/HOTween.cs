// Stand-in for HOTween (Holoville.HOTween): tweens a named field or property over scaled time.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    public static class HOTween
    {
        private static HOTweenRunner _runner;

        public static Tweener To(object target, float duration, string propertyName, object endValue)
        {
            // The tween does not start until Play is called, unlike HOTween, where To starts it at
            // once.
            return new Tweener(target, duration, propertyName, endValue);
        }

        internal static void Run(IEnumerator tween)
        {
            if (_runner == null)
            {
                GameObject go = new GameObject("HOTween");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<HOTweenRunner>();
            }
            _runner.StartCoroutine(tween);
        }
    }

    public class HOTweenRunner : MonoBehaviour
    {
    }

    public class Tweener
    {
        private readonly object _target;
        private readonly float _duration;
        private readonly object _endValue;
        private readonly PropertyInfo _property;
        private readonly FieldInfo _field;

        internal Tweener(object target, float duration, string propertyName, object endValue)
        {
            _target = target;
            _duration = duration;
            _endValue = endValue;
            Type type = target.GetType();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            _property = type.GetProperty(propertyName, flags);
            if (_property == null)
            {
                _field = type.GetField(propertyName, flags);
                if (_field == null)
                {
                    throw new ArgumentException("HOTween: " + type.Name + " has no field or property " + propertyName);
                }
            }
        }

        public void Play()
        {
            HOTween.Run(Tween());
        }

        private IEnumerator Tween()
        {
            object start = Get();
            float elapsed = 0f;
            while (elapsed < _duration)
            {
                if (TargetGone())
                {
                    yield break;
                }
                Set(Interpolate(start, _endValue, elapsed / _duration));
                yield return null;
                elapsed += Time.deltaTime;
            }
            if (!TargetGone())
            {
                Set(_endValue);
            }
        }

        private static object Interpolate(object from, object to, float t)
        {
            // Only Quaternion values change smoothly; any other value keeps its start until the
            // last step and then jumps to the end value, unlike HOTween, which eases floats,
            // vectors, colours and other types throughout.
            if (from is Quaternion && to is Quaternion)
            {
                return Quaternion.Slerp((Quaternion)from, (Quaternion)to, t);
            }
            return t < 1f ? from : to;
        }

        private bool TargetGone()
        {
            UnityEngine.Object unityObject = _target as UnityEngine.Object;
            return _target is UnityEngine.Object && unityObject == null;
        }

        private object Get()
        {
            return _property != null ? _property.GetValue(_target) : _field.GetValue(_target);
        }

        private void Set(object value)
        {
            if (_property != null)
            {
                _property.SetValue(_target, value);
            }
            else
            {
                _field.SetValue(_target, value);
            }
        }
    }
}
