/*
 * Runs once when the loading scene starts. If the completion window is not showing, it picks one
 * of ten enemy hints at random and sets the enemy sprite and caption. Otherwise it moves the enemy
 * sprite, fire sprite and text far off screen. In both cases it sets the time scale back to 1 and
 * loads the level named in TemporaryInformation.SharedInformation.TargetLevelName, which
 * LevelLoader.LoadLevel stores before it opens this scene.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class LevelLoaderHelper : MonoBehaviour
    {
        public tk2dSprite enemySprite;
        public tk2dSprite fireSprite;
        public tk2dTextMesh text;

        void Start()
        {
            if (!TemporaryInformation.SharedInformation.CompleteWindowShow)
                SetInformation(Random.Range(0, 10));
            else
            {
                // Setting all three axes to 10000 moves these objects out of the camera's view
                // without disabling them.
                enemySprite.transform.position = new Vector3(10000f, 10000f, 10000f);
                fireSprite.transform.position = new Vector3(10000f, 10000f, 10000f);
                text.transform.position = new Vector3(10000f, 10000f, 10000f);
            }

            // The time scale is set back to 1 so that a paused or slowed scene, such as one with
            // timeScale 0, does not carry over into the level that loads next.
            Time.timeScale = 1f;

            Application.LoadLevel (TemporaryInformation.SharedInformation.TargetLevelName);

          
        }

        /// <summary>
        /// Random.Range(int, int) excludes its upper bound, so Start passes a value from 0 to 9 and
        /// each value matches one case. Any other index would leave the sprite and the text
        /// unchanged.
        /// </summary>
        void SetInformation(int index)
        {
            switch (index)
            {
                case 0:
                    enemySprite.SetSprite("dragon");
                    text.text = LanguageManager.GetText("_dragonLoaderInfo");
                    break;
                case 1:
                    enemySprite.SetSprite("zombie");
                    text.text = LanguageManager.GetText("_zombieLoaderInfo");
                    break;
                case 2:
                    enemySprite.SetSprite("wolf");
                    text.text = LanguageManager.GetText("_wolfLoaderInfo");
                    break;
                case 3:
                    enemySprite.SetSprite("ghost");
                    text.text = LanguageManager.GetText("_ghostLoaderInfo");
                    break;
                case 4:
                    enemySprite.SetSprite("mummy");
                    text.text = LanguageManager.GetText("_mummyLoaderInfo");
                    break;
                case 5:
                    enemySprite.SetSprite("ork");
                    text.text = LanguageManager.GetText("_orkLoaderInfo");
                    break;
                case 6:
                    enemySprite.SetSprite("skeleton");
                    text.text = LanguageManager.GetText("_skeletonLoaderInfo");
                    break;
                case 7:
                    // Cases 7 to 9 set the fire sprite's alpha to 0 so that only the UFO or alien
                    // sprite is visible. Cases 0 to 6 leave the fire sprite's colour as the scene
                    // set it.
                    fireSprite.color = new Color(0, 0, 0, 0);

                    enemySprite.SetSprite("ufodamag-nogradient");
                    text.text = LanguageManager.GetText("_UFOLoaderInfo");
                    break;
                case 8:
                    fireSprite.color = new Color(0, 0, 0, 0);
                    enemySprite.SetSprite("ufoheal-nogradient");
                    text.text = LanguageManager.GetText("_alien1LoaderInfo");
                    break;
                case 9:
                    fireSprite.color = new Color(0, 0, 0, 0);
                    enemySprite.SetSprite("ufofire-nogradient");
                    text.text = LanguageManager.GetText("_alien2LoaderInfo");
                    break;
            }
        }
    }
}
