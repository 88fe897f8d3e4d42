// The host's building blocks for the scenes that Unity's editor would hold: named objects, text meshes, sprites,
// buttons, prefabs and blank clips. Scenes.Register names every scene the game can load.
using System;
using Assets.Scripts.Gameplay;
using UnityEngine;

namespace Example
{
    public static class SceneKit
    {
        /// <summary>
        /// Without a parent the new object stays at the scene root; with one, it is attached before
        /// any position is set.
        /// </summary>
        public static GameObject Make(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.parent = parent;
            }
            return go;
        }

        /// <summary>
        /// The position is set after parenting, so it is relative to the parent, not to the world.
        /// </summary>
        public static GameObject Make(string name, Transform parent, Vector3 localPosition)
        {
            var go = Make(name, parent);
            go.transform.localPosition = localPosition;
            return go;
        }

        /// <summary>
        /// Each call makes a new object, so two calls with the same name give two separate objects.
        /// </summary>
        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Make(name, parent).AddComponent<T>();
        }

        public static tk2dTextMesh Text(string name, Transform parent, string text = "")
        {
            var mesh = Add<tk2dTextMesh>(name, parent);
            mesh.text = text;
            return mesh;
        }

        /// <summary>
        /// With the default empty name, SetSprite is skipped and the sprite keeps whatever it
        /// starts with.
        /// </summary>
        public static tk2dSprite Sprite(string name, Transform parent, string sprite = "")
        {
            var s = Add<tk2dSprite>(name, parent);
            if (sprite != "")
            {
                s.SetSprite(sprite);
            }
            return s;
        }

        /// <summary>A tappable item with a sliced background and a label, as the game's buttons are made.</summary>
        public static tk2dUIItem Button(string name, Transform parent, string label = "")
        {
            var item = Add<tk2dUIItem>(name, parent);
            item.gameObject.AddComponent<tk2dSlicedSprite>();
            // The label goes on a child named name plus "Label", so looking up a button by name
            // finds the item and not its text mesh.
            Text(name + "Label", item.transform, label);
            return item;
        }

        public static GameObject Prefab(string name)
        {
            return new GameObject(name).AsPrefab();
        }

        public static AudioClip Clip(string name, float seconds)
        {
            // The clip is mono at 1000 samples per second, so the sample count is seconds times
            // 1000: 2.5 seconds gives 2500 samples, and anything under a millisecond is cut off by
            // the cast.
            return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
        }
    }

    public static class Scenes
    {
        /// <summary>Every level name LevelManager can load.</summary>
        public static readonly string[] Levels = { "0-0", "0-1", "0-2", "1", "2-0", "2-1", "2-2", "3-0", "3-1", "3-2", "4", "5", "6" };

        public static void Register()
        {
            LayerMask.DefineLayer(8, "Enemy");
            LayerMask.DefineLayer(9, "Player");
            LayerMask.DefineLayer(10, "GameObject");
            Engine.RegisterScene("menu", MenuScene.Build);
            Engine.RegisterScene("LoadScene", LoadScene.Build);
            // Every level name is bound to the same GameplayScene.Build, so the 13 levels share
            // one builder.
            foreach (var level in Levels)
            {
                Engine.RegisterScene(level, GameplayScene.Build);
            }
        }
    }
}
