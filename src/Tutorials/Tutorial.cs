/*
 * Describes one tutorial step: its number, display type, the action that completes it and where
 * its text cloud sits. Its done flag is not kept in the object but read from and written to
 * settings by Number. So it survives restarts and is shared by any Tutorial with the same number.
 * Texts come from Smart Localization under keys built from the number and a part index.
 */
using UnityEngine;

namespace Tutorials
{
    public class Tutorial
    {
        public int Number;
        /// <summary>
        /// Можно ли показывать окно
        /// </summary>
        public bool IsShow = false;// сейчас показ отображается
        /// <summary>
        /// Type of the tutorial
        /// </summary>
        public TypeTutorial TutorialType;// тип туториала
        /// <summary>
        /// Type of the point completed
        /// </summary>
        public POINT_COMPLETED PointComplited = POINT_COMPLETED.NONE;// действие которое необходимо для завершения туториала
        public Direction_cloud DirectionCloud = Direction_cloud.NONE;// направление в котором будет находится окно с текстом
        public Vector2 Direction = new Vector2();
        /// <summary>
        /// смещение окна
        /// </summary>
        public Vector2 OffsetCloud = new Vector2();
        /// <summary>
        /// является ли тутор композитным. что значит что тутор должен состоять из нескольких последовательных окон
        /// </summary>
        public bool isComposite;
        /// <summary>
        /// Инициализация туторов из массива данных
        /// </summary>
        public Tutorial(int number, TypeTutorial type, POINT_COMPLETED point)
        {
            // This constructor leaves DirectionCloud as NONE and OffsetCloud and Direction at
            // zero.
            Number = number;
            TutorialType = type;
            PointComplited = point;
        }

        public Tutorial(int number, TypeTutorial type, POINT_COMPLETED point, Direction_cloud directionCloud, Vector2 offsetCloud,bool isComposite)
        {
            Number = number;
            TutorialType = type;
            PointComplited = point;
            DirectionCloud = directionCloud;
            OffsetCloud = offsetCloud;
            // Direction is the sign of each offset axis, with zero counted as positive: (1350,
            // 720) gives (1, 1), and (-20, 0) gives (-1, 1).
            Direction = new Vector2(OffsetCloud.x < 0 ? -1 : 1, OffsetCloud.y < 0 ? -1 : 1);
            this.isComposite = isComposite;
        }

        public bool IsDone
        {
            get
            {
                // Every read goes to SettingsManager; nothing is cached in the object.
                return SettingsManager.GetTutorial(Number);
            }
            set
            {
                SettingsManager.SetTutorial(Number, value);
            }
        }
        /// <summary>
        ///     Сообщение первого окна
        /// </summary>
        public string Msg1
        {
            get
            {
                return GetLocalizationText(Number, 1);
            }
        }
        /// <summary>
        ///     Сообшение второго окна
        /// </summary>
        public string Msg2
        {
            get
            {
                return GetLocalizationText(Number, 2);
            }
        }
        /// <summary>
        ///     возвращает сообщения строго определенного номера
        /// </summary>
        public string GetMessage(int number)
        {
            // Uses this tutorial's Number, and the argument picks the part.
            return GetLocalizationText(Number, number);
        }

        public bool IsNeedShow
        {
            get
            {
                // A tutorial needs showing only when it is neither done nor already on screen.
                return !IsDone && !IsShow;
            }
        }
        /// <summary>
        ///     Вернуть локиализованный текст с таким то номером обьекта и таким то номером сообщения
        /// </summary>
        private string GetLocalizationText(int number, int part)
        {
            // Example: tutorial 2, part 3 reads the key TUTORIAL_2_Part_3.
            return SmartLocalization.LanguageManager.Instance.GetTextValue("TUTORIAL_" + number + "_Part_" + part);
        }

    }
}
