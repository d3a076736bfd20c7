/*
 * Builds the fixed table of tutorials keyed by their number. Each call to InitContent replaces the
 * table with a fresh one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tutorials
{
    /// <summary>
    ///     Производит определение контента ху каких туториалов будет использоваться.
    /// </summary>
    public class TutorialContent
    {
        public Dictionary<int, Tutorial> ListTutorial;

        /// <summary>
        /// Производит инициализацию всех существующих туториалов
        /// </summary>
        public void InitContent()
        {
            // Keys must equal each Tutorial's Number, since lookups by number, including
            // CheckCondition reading number - 1, depend on it. Add throws on a repeated key.
            ListTutorial = new Dictionary<int, Tutorial>();

            // Нажмите на кнопку [Тутор]
            int T1 = 1;
            // The first tutorial is a composite cloud at offset (1350, 720), and the other two are
            // full-screen. All three finish on BTN_TUTORIAL.
            ListTutorial.Add(T1, new Tutorial(T1, TypeTutorial.WINDOW_CLOUD, POINT_COMPLETED.BTN_TUTORIAL, Direction_cloud.LOWER_LEFT, new Vector2(1350, 720), true));

            //Прочтите теристический минимум
            int T2 = 2;
            ListTutorial.Add(T2, new Tutorial(T2, TypeTutorial.FULLSCREEN, POINT_COMPLETED.BTN_TUTORIAL));

            //Разложите пазл по порядку ”
            int T3 = 3;
            ListTutorial.Add(T3, new Tutorial(T3, TypeTutorial.FULLSCREEN, POINT_COMPLETED.BTN_TUTORIAL));
        }


        private static bool isScene(string sceneName)
        {
            return sceneName == Assets.Scripts.Shared.SceneManager.ActiveSceneName;
        }
    }
}
