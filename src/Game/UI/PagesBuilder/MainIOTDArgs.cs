/*
 * Carries the scene references IOTDPagesBuilder needs: the scroller, scroll points, mini-game
 * widgets and difficulty statistics views. The constructors set only the scroller; every other
 * field is assigned directly by whoever creates the arguments.
 */
using UnityEngine;

namespace Game.UI.PagesBuilder
{
    public class MainIOTDArgs : MainBuilderArgsBase
    {
        public CenterOnChildScroller scroller;
        public Assets.Scripts.Shared.Engine.UI.ScrollPoints.ScrollPointsManager scrollPointsManager;
        public global::UI.Views.MainView.CurrentIOTDPackageView btnIotdCurrentPackages;
        public GameObject btnPlayIOTDGame;
        public GameObject countPiecesIOTDGamePanel;
        public UILabel countPiecesIOTDGameLabel;
        public DifficultyStatisticsView DifficultyStatisticsWithoutRotate;
        public DifficultyStatisticsView DifficultyStatisticsRotation;  

        public MainIOTDArgs()
        {
        }

        /// <summary>
        /// Uses the implicit parameterless base constructor, so no pool or builder type is set
        /// through this path.
        /// </summary>
        public MainIOTDArgs(CenterOnChildScroller Scroller)
        {
            scroller = Scroller;
        }

        public MainIOTDArgs(IObjectPool pool, System.Type builderType, CenterOnChildScroller Scroller) : base(pool, builderType)
        {
            scroller = Scroller;
        }
    }
}
