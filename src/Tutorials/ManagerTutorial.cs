/*
 * Keeps the tutorial table for the whole game in one lazily created instance and records progress
 * on it. The table is built once in the private constructor. Done flags live in settings through
 * Tutorial.IsDone, so marking, restarting or querying here changes or reads saved progress. A
 * caller sets Current before calling MarkAsDoneTutorial, which clears Current and State and keeps
 * whether that tutorial was composite for CheckComposite.
 */
using System;

namespace Tutorials
{
    /// <summary>
    ///     Отвечает за управление Туторами.  Отвечает за показ этих туторов и за указание когда его можно отрисовать по порядку, а так же вычисляет какой был завершен последним
    /// </summary>
    public class ManagerTutorial
    {
        public CURRENT_STATE State = CURRENT_STATE.NONE;  // Текущее состоняие
        /// <summary>
        ///     Текущий тутор
        /// </summary>
        public Tutorial Current;
        public bool IsComposite;

        private static ManagerTutorial _instance;  // Элемнт singletona
        private TutorialContent _content;  // Контент содержащий все туторы

        /// <summary>
        /// Callback that CheckComposite runs when the last marked tutorial was composite.
        /// </summary>
        public System.Action update;

        /// <summary>
        ///     Начальный сеттинг объекта
        /// </summary>
        private ManagerTutorial()
        {
            _content = new TutorialContent();
            _content.InitContent();
        }

        /// <summary>
        ///     Конструкт singlton а
        /// </summary>
        public static ManagerTutorial Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ManagerTutorial();
                }
                return _instance;
            }
        }

        public void FindTutorial()
        {
            if (Current != null && Current.IsShow)
                return;
            Current = null;
            State = CURRENT_STATE.NONE;
            foreach (var tutor in _content.ListTutorial)
            {
                if (TutorialCondition.CheckCondition(tutor.Key, _content.ListTutorial))
                {
                    Current = tutor.Value;
                    State = (CURRENT_STATE)tutor.Key;
                    return;
                }
            }
        }

        public void ShowTutorial(UIWidget target = null)
        {
            if (Current == null || !Current.IsNeedShow)
                return;
            Current.IsShow = true;
            if (Current.TutorialType == TypeTutorial.WINDOW_CLOUD)
                Assets.Scripts.Shared.Engine.UI.NavigationController.PushViewControllerPopUp(new Game.UI.TutorialCloudViewController(Current, target));
            else
                Assets.Scripts.Shared.Engine.UI.NavigationController.PushViewControllerPopUp(new Game.UI.TutorialBannerViewController(Current));
        }
        /// <summary>
        ///     Производит пометку туториала как отработавшего
        /// </summary>
        /// <param name="point">
        ///     Пункт обработки в котором помечается тутор, например "Кликнули на кнопку [+] - Значит обработан тутор [Краска]"
        /// </param>
        public void MarkAsDoneTutorial(POINT_COMPLETED point)
        {
            foreach (var tutor in _content.ListTutorial)
            {
                // Only tutorials on screen that finish on this action are marked. Since IsShow is
                // true here, IsDone is set to true.
                if (tutor.Value.IsShow && point == tutor.Value.PointComplited)
                {
                    tutor.Value.IsDone = tutor.Value.IsShow;
                }
            }
            
            // Current must be set before this call, or reading isComposite throws
            // NullReferenceException.
            IsComposite = Current.isComposite;
            State = CURRENT_STATE.NONE;
            Current = null;
        }
        /// <summary>
        ///     Производит назначение определенных настроек игры
        /// </summary>
        private void SetSettingsCurrentStep()
        {
            if (!isTutorialCompleted(3))
            {
                GameState.Mode = 0;
                PuzzleGame.Game.Piece.PieceRotation.IsRotationEnabled = true;
            }

            if (State == CURRENT_STATE.TUTORIAL_4)
            {
                PuzzleGame.Game.Piece.PieceRotation.IsRotationEnabled = false;
            }
        }
        /// <summary>
        ///     Производит перезапуск туториала
        /// </summary>
        public void RestartTutorial()
        {

            foreach (var tutorial in _content.ListTutorial)
            {
                // Each assignment writes the cleared flag to settings, and the saved game counter
                // is reset as well.
                tutorial.Value.IsDone = false;
            }

            SettingsManager.SetInt("count_game", 0);
        }

        /// <summary>
        ///     Максимальный отработанный туториал
        /// </summary>
        public int MaxTutorialComplited()
        {
            // Returns the Number of the last done tutorial met while enumerating, not a compared
            // maximum. With the table filled 1, 2, 3 and tutorials 1 and 3 done that gives 3, and
            // with none done it gives 0.
            int max = 0;
            foreach (var tutorial in _content.ListTutorial)
            {
                if (tutorial.Value.IsDone)
                {
                    max = tutorial.Value.Number;
                }
            }

            return max;
        }

        /// <summary>
        ///     Производит пометку всех туториалов как выполненных
        /// </summary>
        public void MarkAsDoneAllTutorials()
        {
            foreach (var tutorial in _content.ListTutorial)
            {
                tutorial.Value.IsDone = true;
            }
        }

        public void CheckComposite()
        {
            if (IsComposite)
            {
                FindTutorial();
                update.CallActionIfNotNull();
            }
        }

        public bool isTutorialCompleted(int number)
        {
            // Numbers not in the table count as not completed instead of throwing.
            if (!_content.ListTutorial.ContainsKey(number))
                return false;
            return _content.ListTutorial[number].IsDone;
        }
    }
}
