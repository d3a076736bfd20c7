/*
 * Stack-based screen navigator whose state is all static: a root view controller sits beneath a
 * stack of pushed controllers, and the static commands forward to one shared instance once Init
 * has run. A normal push hides the current top, or the root, and shows the new controller. A
 * pop-up push only calls PrepareViewBeforeHide on the controller beneath, without HideView. A pop
 * hides and disposes the top and shows the one below, or the root. Each change ends by reporting
 * the top controller's type, and Dispose resets everything so Init can run again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;



namespace Assets.Scripts.Shared.Engine.UI
{
    public class NavigationController
    {
        /// <summary>
        /// Raised with the top controller's type after each change; not raised while only the root
        /// is showing, because top is then null.
        /// </summary>
        public static Action<Type> OnViewControllerChanged;

        private static bool isInitialized = false;
        /// <summary>
        /// isCanHandleCommand refuses every command while this is true.
        /// </summary>
        private static bool isViewPushing = false;

        private static NavigationController sharedInstance = null;
        /// <summary>
        /// Holds pushed controllers only; the root is kept apart and Init doesn't push it.
        /// </summary>
        private static Stack<ViewControllerBase> viewControllersStack = null;

        private static ViewControllerBase rootViewController;
        /// <summary>
        /// Null until the first push and again after popping back to the root.
        /// </summary>
        private static ViewControllerBase topViewController;

        public static ViewControllerBase TopViewController
        {
            get { return topViewController; }
        }

        private static bool isStackEmpty
        {
            get { return viewControllersStack.Count == 0; }
        }

        /// <summary>
        /// Only the first call has an effect. The given instance becomes the target of the static
        /// commands, and the root goes through creation, is shown, and is then marked constructed.
        /// </summary>
        public void Init(NavigationController Instance, ViewControllerBase RootViewController)
        {
            if (isInitialized == false)
            {
                NavigationController.sharedInstance = Instance;
                NavigationController.isViewPushing = false;
                NavigationController.viewControllersStack = new Stack<ViewControllerBase>();
                NavigationController.rootViewController = RootViewController;
                NavigationController.rootViewController.OnViewCreation();
                setViewControllerVisibility(NavigationController.rootViewController, true);
                NavigationController.rootViewController.OnViewConstructed();
                NavigationController.isInitialized = true;
            }
        }

        public static void ProcessBackButton()
        {
            if (isInitialized)
            {
                // With nothing pushed, the back action goes to the root; otherwise it goes to the
                // top controller.
                if (isStackEmpty)
                    NavigationController.rootViewController.HandleBackAction();
                else
                    NavigationController.topViewController.HandleBackAction();
            }
        }

        private static void ViewControllerStateChanged()
        {
            if (OnViewControllerChanged != null && topViewController != null)
                OnViewControllerChanged.CallActionIfNotNull(topViewController.GetType());
        }

        public static void PopViewControllerToView(Type type)
        {
            if (isCanHandleCommand)
                sharedInstance.popViewControllerToView(type);
        }

        /// <summary>
        /// If the type is on the stack, controllers above it are marked quick-popped and popped one
        /// by one until one of that exact type is on top. For example, root|A|B|C popped to A
        /// removes C and then B. Each pop shows the controller below before the next pop, and
        /// raises the change event. The event is raised once more at the end, even when the type
        /// wasn't found and nothing was popped.
        /// </summary>
        private void popViewControllerToView(Type type)
        {
            if (isStackContainsViewController(type))
            {
                while (!isStackEmpty)
                {
                    if (NavigationController.topViewController.GetType() == type)
                        break;

                    NavigationController.topViewController.MarkViewAsQuickPopped();
                    popViewController();
                }
            }
            ViewControllerStateChanged();
        }

        public static void PopViewController()
        {
            if (isCanHandleCommand)
                sharedInstance.popViewController();
        }

        /// <summary>
        /// Hides the top controller, pops it, and shows the new top, or the root when nothing is
        /// left. The old controller is disposed only after the next one is shown.
        /// </summary>
        private void popViewController()
        {
            if (!isStackEmpty)
                setViewControllerVisibility(NavigationController.topViewController, false);

            ViewControllerBase oldViewController = popViewControllerPrivate();

            // When the stack is now empty the root becomes visible again and top is cleared.
            if ((oldViewController == NavigationController.rootViewController) || isStackEmpty)
            {
                NavigationController.topViewController = null;
                setViewControllerVisibility(NavigationController.rootViewController, true);
            }
            else
            {
                NavigationController.topViewController = NavigationController.viewControllersStack.Peek();
                setViewControllerVisibility(NavigationController.topViewController, true);
            }

            if (oldViewController != NavigationController.rootViewController)
                oldViewController.DisposeView();

            ViewControllerStateChanged();
        }

        public static void PopToRootController()
        {
            if (isCanHandleCommand)
                sharedInstance.popToRootController();
        }

        /// <summary>
        /// Every pushed controller is hidden, marked quick-popped and disposed in turn, without
        /// showing the ones beneath. The root is shown once at the end.
        /// </summary>
        private void popToRootController()
        {
            while (!isStackEmpty)
            {
                ViewControllerBase view = popViewControllerPrivate();
                setViewControllerVisibility(view, false);
                view.MarkViewAsQuickPopped();
                view.DisposeView();
            }

            NavigationController.topViewController = null;
            setViewControllerVisibility(NavigationController.rootViewController, true);

            ViewControllerStateChanged();
        }

        public static void PushViewControllerToRoot(ViewControllerBase viewController)
        {
            if (isCanHandleCommand)
                sharedInstance.pushViewControllerToRoot(viewController);
        }

        /// <summary>
        /// The new controller is created before the stack is cleared. Clearing shows the root,
        /// which is then hidden again at once, and the new controller becomes the only stack entry.
        /// </summary>
        private void pushViewControllerToRoot(ViewControllerBase viewController)
        {
            viewController.OnViewCreation();

            if (!isStackEmpty)
                popToRootController();

            setViewControllerVisibility(NavigationController.rootViewController, false);
            setViewControllerVisibility(viewController, true);

            addViewToStack(viewController);

            ViewControllerStateChanged();
        }

        /// <summary>
        /// The busy and initialized checks run now, not when the coroutine resumes.
        /// </summary>
        public static void PushViewControllerInNextFrame(ViewControllerBase viewController)
        {
            if (isCanHandleCommand)
                ServiceLocator.StartCoroutineFunc(pushViewControllerCoroutine(viewController));
        }

        private static System.Collections.IEnumerator pushViewControllerCoroutine(ViewControllerBase viewController)
        {
            // Waits for the next fixed update before pushing.
            yield return new WaitForFixedUpdate();
            if (sharedInstance != null)
                sharedInstance.pushViewController(viewController);
        }

        public static void PushViewControllerPopUpInNextFrame(ViewControllerBase viewController)
        {
            if (isCanHandleCommand)
                ServiceLocator.StartCoroutineFunc(pushViewControllerPopUpCoroutine(viewController));
        }

        private static System.Collections.IEnumerator pushViewControllerPopUpCoroutine(ViewControllerBase viewController)
        {
            yield return new WaitForFixedUpdate();
            if (sharedInstance != null)
                sharedInstance.pushViewControllerPopUp(viewController);
        }

        public static void PushViewController(ViewControllerBase viewController)
        {
            if (isCanHandleCommand)
                sharedInstance.pushViewController(viewController);
        }

        /// <summary>
        /// Order is creation, hiding the current screen, showing the new one, then pushing it,
        /// marking it constructed and raising the event.
        /// </summary>
        private void pushViewController(ViewControllerBase viewController)
        {
            viewController.OnViewCreation();

            if (NavigationController.isStackEmpty)
                setViewControllerVisibility(NavigationController.rootViewController, false);
            else
                setViewControllerVisibility(NavigationController.topViewController, false);

            setViewControllerVisibility(viewController, true);

            addViewToStack(viewController);

            ViewControllerStateChanged();
        }

        public static void PushViewControllerPopUp(ViewControllerBase viewController)
        {
            if (isCanHandleCommand)
                sharedInstance.pushViewControllerPopUp(viewController);
        }

        /// <summary>
        /// The controller beneath only gets PrepareViewBeforeHide and no HideView, so the pop-up is
        /// shown over it.
        /// </summary>
        private void pushViewControllerPopUp(ViewControllerBase viewController)
        {
            viewController.OnViewCreation();

            if (isStackEmpty)
                NavigationController.rootViewController.PrepareViewBeforeHide();
            else
                NavigationController.topViewController.PrepareViewBeforeHide();

            setViewControllerVisibility(viewController, true);

            addViewToStack(viewController);

            ViewControllerStateChanged();
        }

        public static void Dispose()
        {
            // Listeners are cleared first, so the pops below raise no change event.
            OnViewControllerChanged = null;

            ServiceLocator.sharedInstance.StopCoroutine("pushViewControllerCoroutine");

            // Pushed controllers are popped and disposed before the statics are cleared; the root
            // is shown, not disposed.
            PopToRootController();

            sharedInstance = null;
            viewControllersStack.Clear();
            viewControllersStack = null;
            isViewPushing = false;
            isInitialized = false;
        }

        /// <summary>
        /// Returns the root instead of throwing when nothing is pushed; callers compare the result
        /// with the root.
        /// </summary>
        private ViewControllerBase popViewControllerPrivate()
        {
            return isStackEmpty ? rootViewController : viewControllersStack.Pop();
        }

        /// <summary>
        /// Prepare always runs before ShowView or HideView.
        /// </summary>
        private void setViewControllerVisibility(ViewControllerBase viewController, bool isVisible)
        {
            if (isVisible)
            {
                viewController.PrepareViewBeforeShow();
                viewController.ShowView();
            }
            else
            {
                viewController.PrepareViewBeforeHide();
                viewController.HideView();
            }
        }

        /// <summary>
        /// The controller becomes top before OnViewConstructed, so it is constructed after it has
        /// been shown.
        /// </summary>
        private void addViewToStack(ViewControllerBase viewController)
        {
            NavigationController.viewControllersStack.Push(viewController);
            NavigationController.topViewController = viewController;
            NavigationController.isViewPushing = false;

            viewController.OnViewConstructed();
        }

        /// <summary>
        /// Logs an error and refuses the command when Init hasn't run or a push is marked in
        /// progress.
        /// </summary>
        private static bool isCanHandleCommand
        {
            get
            {
                if (!NavigationController.isInitialized || NavigationController.isViewPushing)
                {
                    Debug.LogError("Try PopViewController Error isInitialized " + NavigationController.isInitialized + " isViewPushing " + NavigationController.isViewPushing);
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Matches the exact runtime type only, so a subclass of viewType doesn't count; this is a
        /// linear scan of the stack.
        /// </summary>
        private bool isStackContainsViewController(Type viewType)
        {
            foreach (var item in NavigationController.viewControllersStack)
            {
                if (item.GetType() == viewType)
                    return true;
            }

            return false;
        }
    }
}
