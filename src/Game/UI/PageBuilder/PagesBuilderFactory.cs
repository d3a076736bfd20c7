/*
 * Creates page builders as components on the parent object inherited from BuilderFactory, and
 * picks the component by the requested builder type.
 */
using System;
using DLC;
using Game.UI.PagesBuilder;
using PuzzleGame;
using UnityEngine;

namespace Game.UI.PageBuilder
{
    public class PagesBuilderFactory : BuilderFactory
    {
        public PagesBuilderFactory(GameObject componentParent) : base(componentParent)
        {
        }

        /// <summary>
        /// Each of the four known types adds a new component on every call. Any other type adds
        /// nothing and returns null.
        /// </summary>
        public IPagesBuilder GetBuilder(Type type)
        {
            IPagesBuilder builder = null;

            if (type == typeof(RegularPagesBuilder))
                builder = componentParent.AddComponent<RegularPagesBuilder>();

            if(type == typeof(IOTDPagesBuilder))
                builder = componentParent.AddComponent<IOTDPagesBuilder>();

            if(type == typeof(MyImagesPagesBuilder))
                builder = componentParent.AddComponent<MyImagesPagesBuilder>();

            if(type == typeof(SocialPagesBuilder))
                builder = componentParent.AddComponent<SocialPagesBuilder>();

            return builder;
        }
    }
}
