// The loading screen scene: LevelLoaderHelper with its tip sprites and text.
using Assets.Scripts.Helpers;
using UnityEngine;

namespace Example
{
    public static class LoadScene
    {
        public static void Build()
        {
            var helper = SceneKit.Add<LevelLoaderHelper>("LevelLoaderHelper");
            helper.enemySprite = SceneKit.Sprite("EnemySprite", helper.transform);
            helper.fireSprite = SceneKit.Sprite("FireSprite", helper.transform);
            helper.text = SceneKit.Text("TipTextMesh", helper.transform);
        }
    }
}
