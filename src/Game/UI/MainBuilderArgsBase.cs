/*
 * Holds the arguments handed to page builders: an object pool and the builder type. EmptyArgs is a
 * shared default that the static constructor creates once as a MainMyImagesArgs instance.
 */
using System;
using Game.UI.PagesBuilder;

namespace Game.UI
{
    public class MainBuilderArgsBase
    {
        static MainBuilderArgsBase()
        {
            EmptyArgs = new MainMyImagesArgs();
        }

        public static MainBuilderArgsBase EmptyArgs;

        public IObjectPool pool;
        public Type builderType;

        public MainBuilderArgsBase()
        {
        }

        public MainBuilderArgsBase(IObjectPool pool, Type builderType)
        {
            this.pool = pool;
            this.builderType = builderType;
        }
    }

    public class MainRegularArgs : MainBuilderArgsBase
    {
    }
}
