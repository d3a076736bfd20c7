/*
 * Builds one argument object for each of four main-screen page builders and hands the matching one
 * back when asked for a builder type. Init must run first: it stores the pool holder, main view
 * and gallery, then reads their members to fill each argument object. GetArgs compares the
 * requested type against the four builder types and throws for any other type. Dispose drops the
 * stored references, so later GetArgs calls return null for known types.
 */
using System;
using Game.UI.PagesBuilder;
using UI.Views.MainView;

namespace Game.UI
{
    public class BuilderArgsHolder
    {
        private MainBuilderArgsBase _regularArgs;
        private MainIOTDArgs _mainIotdArgs;
        private MainMyImagesArgs _myImagesArgs;
        private MainSocialArgs _socialArgs;
        private MainPoolHolder _poolHolder;
        private MainView _mainView;
        private MyImagesGallery _myImagesGallery;
        
        public void Init(MainPoolHolder poolHolder, MainView mainView, MyImagesGallery myImagesGallery)
        {
            _poolHolder = poolHolder;
            _mainView = mainView;
            _myImagesGallery = myImagesGallery;
            
            initBuilderArgs();
        }

        public void Dispose()
        {
            _poolHolder = null;
            _mainView = null;
            _regularArgs = null;
            _myImagesArgs = null;
            _mainIotdArgs = null;
            _socialArgs = null;
        }

        /// <summary>
        /// Reads members of _poolHolder and _mainView, so both must be non-null here. Each Init
        /// call builds fresh objects, including a new SocialPicturesCreator.
        /// </summary>
        void initBuilderArgs()
        {
            _regularArgs = new MainBuilderArgsBase
            {
                builderType = typeof(RegularPagesBuilder),
                pool = _poolHolder.regularPagesPool,
            };

			// Of the four argument objects, only the IOTD one carries main-view widgets: the
			// centring scroller, two buttons, and the piece-count panel and label.
			_mainIotdArgs = new MainIOTDArgs
			{
				builderType = typeof(IOTDPagesBuilder),
				pool = _poolHolder.iotdPagesPool,
				scroller = _mainView.CenterOnChildScroller,
				btnIotdCurrentPackages = _mainView.btnIotdCurrentPackages,
				btnPlayIOTDGame = _mainView.btnPlayIOTDGame,
				countPiecesIOTDGamePanel = _mainView.countPiecesIOTDGamePanel,
				countPiecesIOTDGameLabel = _mainView.countPiecesIOTDGameLabel
			};

            _myImagesArgs = new MainMyImagesArgs()
            {
                builderType = typeof(MyImagesPagesBuilder),
                pool = _poolHolder.myImagesPagesPool,
                myGallery = _myImagesGallery
            };

            _socialArgs = new MainSocialArgs()
            {
                builderType = typeof(SocialPagesBuilder),
                pool = _poolHolder.socialPagesPool,
                socialPicturesCreator = new SocialPicturesCreator()
            };
        }

        /// <summary>
        /// Matches exact types only, so a subclass of a builder type falls through to the
        /// exception.
        /// </summary>
        public MainBuilderArgsBase GetArgs(Type type)
        {
            if(type == typeof(RegularPagesBuilder))
                return _regularArgs;

            if (type == typeof(IOTDPagesBuilder))
                return _mainIotdArgs;

            if(type == typeof(MyImagesPagesBuilder))
                return _myImagesArgs;

            if(type == typeof(SocialPagesBuilder))
                return _socialArgs;

            throw new NotImplementedException("No implemented args type " + type);
        }
    }
}
