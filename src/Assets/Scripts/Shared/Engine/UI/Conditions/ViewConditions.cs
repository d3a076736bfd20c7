/*
 * Defines a family of parameterless predicate objects that UI code can test to decide whether a
 * view element applies, each exposing IsSatisfied. Builder conditions inspect the top view
 * controller on the navigation stack and compare its page-builder type. Tutorial conditions read
 * ManagerTutorial's current state and its completion records. Every check is computed afresh on
 * each read, with no caching, so one instance always reflects the navigation and tutorial state at
 * the moment it is queried.
 */
using Game.UI;
using Tutorials;
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.Conditions
{
    /// <summary>
    /// Serves only as a container; the conditions are nested types, referenced as ViewConditions.X
    /// or ViewConditions.BuilderConditions.X.
    /// </summary>
    public class ViewConditions
    {
        /// <summary>
        /// Base for all conditions. The auto-property's private setter is never called here, so a
        /// subclass that does not override IsSatisfied reports false.
        /// </summary>
        abstract public class BaseViewConditions
        {
            protected BaseViewConditions() { }
            virtual public bool IsSatisfied { get; private set; }
        }
        
        /// <summary>
        /// Groups conditions keyed on which pages builder the top MainController uses.
        /// </summary>
        public class BuilderConditions
        {
            /// <summary>
            /// Satisfied only when the top view controller is a MainController whose BuilderType is
            /// exactly RegularPagesBuilder. The == comparison on Type does not accept subclasses,
            /// and any other controller on top yields false.
            /// </summary>
            public class RegularPagesBuilder : BaseViewConditions
            {
                public RegularPagesBuilder() { }
                override public bool IsSatisfied
                {
                    get
                    {
                        // The cast yields null when the top controller is not a MainController,
                        // and the null check turns that into false.
                        MainController viewController = NavigationController.TopViewController as MainController;
                        return viewController != null && viewController.BuilderType == typeof(Game.UI.PagesBuilder.RegularPagesBuilder);
                    }
                }
            }

            /// <summary>
            /// Same test as RegularPagesBuilder, matching MyImagesPagesBuilder exactly.
            /// </summary>
            public class MyImagesPagesBuilder : BaseViewConditions
            {
                public MyImagesPagesBuilder() { }
                override public bool IsSatisfied
                {
                    get
                    {
                        MainController viewController = NavigationController.TopViewController as MainController;
                        return viewController != null && viewController.BuilderType == typeof(Game.UI.PagesBuilder.MyImagesPagesBuilder);
                    }
                }
            }

            /// <summary>
            /// Same test, matching IOTDPagesBuilder exactly.
            /// </summary>
            public class IOTDPagesBuilder : BaseViewConditions
            {
                public IOTDPagesBuilder() { }
                override public bool IsSatisfied
                {
                    get
                    {
                        MainController viewController = NavigationController.TopViewController as MainController;
                        return viewController != null && viewController.BuilderType == typeof(Game.UI.PagesBuilder.IOTDPagesBuilder);
                    }
                }
            }

            /// <summary>
            /// Same test, matching SocialPagesBuilder exactly.
            /// </summary>
            public class SocialPagesBuilder : BaseViewConditions
            {
                public SocialPagesBuilder() { }
                override public bool IsSatisfied
                {
                    get
                    {
                        MainController viewController = NavigationController.TopViewController as MainController;
                        return viewController != null && viewController.BuilderType == typeof(Game.UI.PagesBuilder.SocialPagesBuilder);
                    }
                }
            }
        }

        /// <summary>
        /// Conditions on the tutorial state machine. Exact-match classes require a single
        /// CURRENT_STATE value. The TutorialLessN classes accept an earlier running tutorial, or a
        /// tutorial N that is not yet completed while no tutorial runs.
        /// </summary>
        public class TutorialConditions
        {
			/// <summary>
			/// Satisfied on every read, whatever the tutorial state.
			/// </summary>
			public class TutorialNotActive : BaseViewConditions
			{
				public TutorialNotActive()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return true;
					}
				}
			}
			/// <summary>
			/// Satisfied whenever the tutorial state is anything other than NONE.
			/// </summary>
			public class TutorialActive : BaseViewConditions
			{
				public TutorialActive()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return !(ManagerTutorial.Instance.State == CURRENT_STATE.NONE);
                    }
				}
			}
			/// <summary>
			/// Satisfied only while the current state is exactly TUTORIAL_1; Tutorial2 through
			/// Tutorial13 follow the same pattern for their own state value.
			/// </summary>
			public class Tutorial1 : BaseViewConditions
			{
				public Tutorial1()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ManagerTutorial.Instance.State == CURRENT_STATE.TUTORIAL_1;
					}
				}
			}
			public class Tutorial4 : BaseViewConditions
			{
				public Tutorial4()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ManagerTutorial.Instance.State == CURRENT_STATE.TUTORIAL_4;
					}
				}
			}
			
			public class Tutorial2 : BaseViewConditions
			{
				public Tutorial2()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ManagerTutorial.Instance.State == CURRENT_STATE.TUTORIAL_2;
					}
				}
			}
			
			public class Tutorial3 : BaseViewConditions
			{
				public Tutorial3()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ManagerTutorial.Instance.State == CURRENT_STATE.TUTORIAL_3;
					}
				}
			}
			
			public class Tutorial5 : BaseViewConditions
			{
                public Tutorial5()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ManagerTutorial.Instance.State == CURRENT_STATE.TUTORIAL_5;
					}
				}
			}
			
			public class Tutorial6 : BaseViewConditions
			{
				public Tutorial6()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ManagerTutorial.Instance.State == CURRENT_STATE.TUTORIAL_6;
					}
				}
			}
			
			public class Tutorial7 : BaseViewConditions
			{
				public Tutorial7()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ManagerTutorial.Instance.State == CURRENT_STATE.TUTORIAL_7;
					}
				}
			}
			
			public class Tutorial8 : BaseViewConditions
			{	
				public Tutorial8()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ManagerTutorial.Instance.State == CURRENT_STATE.TUTORIAL_8;
					}
				}
			}
			
			public class Tutorial9 : BaseViewConditions
			{
				public Tutorial9()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ManagerTutorial.Instance.State == CURRENT_STATE.TUTORIAL_9;
					}
				}
			}
			
			public class Tutorial10 : BaseViewConditions
			{
				public Tutorial10()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ManagerTutorial.Instance.State == CURRENT_STATE.TUTORIAL_10;
					}
				}
			}
			
			public class Tutorial11 : BaseViewConditions
			{
				public Tutorial11()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ManagerTutorial.Instance.State == CURRENT_STATE.TUTORIAL_11;
					}
				}
			}
			
			public class Tutorial12 : BaseViewConditions
			{
				public Tutorial12()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ManagerTutorial.Instance.State == CURRENT_STATE.TUTORIAL_12;
					}
				}
			}
			
			public class Tutorial13 : BaseViewConditions
			{
				public Tutorial13()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ManagerTutorial.Instance.State == CURRENT_STATE.TUTORIAL_13;
					}
				}
			}
			
			/// <summary>
			/// Satisfied in two cases. Either the state's numeric value is below 3 and not zero, or
			/// no tutorial is running (state NONE) and tutorial 3 is not yet marked completed.
			/// </summary>
			public class TutorialLess3 : BaseViewConditions
			{
				public TutorialLess3()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        // Example: with state NONE and isTutorialCompleted(3) false, the second
                        // clause makes this true; once tutorial 3 is recorded as completed, that
                        // clause no longer contributes. The first clause depends on the enum's
                        // underlying integer values, so reordering or renumbering CURRENT_STATE
                        // changes the result.
                        return ((int)ManagerTutorial.Instance.State < 3 && (int)ManagerTutorial.Instance.State != 0) || ((!ManagerTutorial.Instance.isTutorialCompleted(3) && ManagerTutorial.Instance.State == CURRENT_STATE.NONE));
					}
				}
			}
			
			/// <summary>
			/// Same two-clause rule, with 4 as both the numeric bound and the tutorial checked for
			/// completion.
			/// </summary>
			public class TutorialLess4 : BaseViewConditions
			{
				public TutorialLess4()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ((int)ManagerTutorial.Instance.State < 4 && (int)ManagerTutorial.Instance.State != 0) || ((!ManagerTutorial.Instance.isTutorialCompleted(4) && ManagerTutorial.Instance.State == CURRENT_STATE.NONE));
					}
				}
			}
			
			/// <summary>
			/// Same rule with 6; the following TutorialLessN classes repeat it, each using its own
			/// N for both the bound and the completion check.
			/// </summary>
			public class TutorialLess6 : BaseViewConditions
			{
				public TutorialLess6()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ((int)ManagerTutorial.Instance.State < 6 && (int)ManagerTutorial.Instance.State != 0) || ((!ManagerTutorial.Instance.isTutorialCompleted(6) && ManagerTutorial.Instance.State == CURRENT_STATE.NONE));
					}
				}
			}
			
			public class TutorialLess7 : BaseViewConditions
			{
				public TutorialLess7()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ((int)ManagerTutorial.Instance.State < 7 && (int)ManagerTutorial.Instance.State != 0) || ((!ManagerTutorial.Instance.isTutorialCompleted(7) && ManagerTutorial.Instance.State == CURRENT_STATE.NONE));
					}
				}
			}
			
			public class TutorialLess8 : BaseViewConditions
			{
				public TutorialLess8()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ((int)ManagerTutorial.Instance.State < 8 && (int)ManagerTutorial.Instance.State != 0) || ((!ManagerTutorial.Instance.isTutorialCompleted(8) && ManagerTutorial.Instance.State == CURRENT_STATE.NONE));
					}
				}
			}
			
			public class TutorialLess9 : BaseViewConditions
			{
				public TutorialLess9()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ((int)ManagerTutorial.Instance.State < 9 && (int)ManagerTutorial.Instance.State != 0) || ((!ManagerTutorial.Instance.isTutorialCompleted(9) && ManagerTutorial.Instance.State == CURRENT_STATE.NONE));
					}
				}
			}
			
			public class TutorialLess10 : BaseViewConditions
			{
				public TutorialLess10()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ((int)ManagerTutorial.Instance.State < 10 && (int)ManagerTutorial.Instance.State != 0) || ((!ManagerTutorial.Instance.isTutorialCompleted(10) && ManagerTutorial.Instance.State == CURRENT_STATE.NONE));
					}
				}
			}
			
			public class TutorialLess11 : BaseViewConditions
			{
				public TutorialLess11()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ((int)ManagerTutorial.Instance.State < 11 && (int)ManagerTutorial.Instance.State != 0) || ((!ManagerTutorial.Instance.isTutorialCompleted(11) && ManagerTutorial.Instance.State == CURRENT_STATE.NONE));
					}
				}
			}
			
			public class TutorialLess12 : BaseViewConditions
			{
				public TutorialLess12()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ((int)ManagerTutorial.Instance.State < 12 && (int)ManagerTutorial.Instance.State != 0) || ((!ManagerTutorial.Instance.isTutorialCompleted(12) && ManagerTutorial.Instance.State == CURRENT_STATE.NONE));
					}
				}
			}
			
			/// <summary>
			/// Bound and completion check at 13, the highest threshold in this group.
			/// </summary>
			public class TutorialLess13 : BaseViewConditions
			{
				public TutorialLess13()
				{
				}
				
				public override bool IsSatisfied
				{
					get
					{
                        return ((int)ManagerTutorial.Instance.State < 13 && (int)ManagerTutorial.Instance.State != 0) || ((!ManagerTutorial.Instance.isTutorialCompleted(13) && ManagerTutorial.Instance.State == CURRENT_STATE.NONE));
                    }
				}
			}

			/// <summary>
			/// Unlike the other TutorialLessN classes it never reads tutorial state and is never
			/// satisfied.
			/// </summary>
			public class TutorialLess1 : BaseViewConditions
			{
				public TutorialLess1()
				{
				}

				public override bool IsSatisfied
				{
					get
					{
                        return false;
					}
				}
			}
        }

        /// <summary>
        /// Satisfied on every read.
        /// </summary>
        public class AlwaysTrue : BaseViewConditions
        {
            public AlwaysTrue() { }
            public override bool IsSatisfied
            {
                get
                {
                    return true;
                }
            }
        }
    }
}
