/*
 * Decides, from the active scene name, a tutorial's flags and GameState.Mode, whether a given
 * tutorial should appear now. Numbers without a case never appear.
 */
using System.Collections.Generic;

namespace Tutorials
{
    public static class TutorialCondition
    {
        /// <summary>
        /// Определяет какие туториалы нужно показывать при заходе в определенные ситуации
        /// </summary>
        public static bool CheckCondition(int number, Dictionary<int, Tutorial> tutorials)
        {

            // The dictionary must hold the number asked for, and for 3 also 2, or the indexer
            // throws KeyNotFoundException.
            switch (number)
            {


                case 1:
                    return tutorials[number].IsNeedShow && isScene("menu");

                case 2:
                    return isScene("game") && tutorials[number].IsNeedShow;

                case 3:
                    // Tutorial 3 waits until tutorial 2 is done, the game scene is active and the
                    // mode is at least 3.
                    return tutorials[number].IsNeedShow && tutorials[number - 1].IsDone
                        && isScene("game") && GameState.Mode >= 3;

            }
            return false;
        }

        public static bool CheckWaitMode(int number, Dictionary<int, Tutorial> tutorials)
        {


            return false;
        }

        private static bool isScene(string sceneName)
        {
            // Scene names are compared exactly, case included.
            return sceneName == Assets.Scripts.Shared.SceneManager.ActiveSceneName;
        }

        private static bool isMainController() {
            return Assets.Scripts.Shared.Engine.UI.NavigationController.TopViewController != null
                && Assets.Scripts.Shared.Engine.UI.NavigationController.TopViewController is Game.UI.MainController;
        }
    }
}
