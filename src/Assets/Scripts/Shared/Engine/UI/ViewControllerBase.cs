/*
 * Base class for screen controllers. Each controller holds a view GameObject, a ViewStateMachine
 * of controls, and virtual lifecycle hooks (creation, back action, prepare/show, prepare/hide,
 * dispose) that subclasses override. All controllers share one static UIRoot, which SetUIRoot
 * stores and under which subclasses create their views. Controls registered with SetViewControls
 * are applied when OnViewConstructed calls UpdateControls. A flag set by PopView or
 * MarkViewAsQuickPopped records whether the view was closed properly before disposal.
 */
using Game.UI;
using UnityEngine;
using System;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared.Engine.UI.Controls;
using SmartLocalization;

namespace Assets.Scripts.Shared.Engine.UI
{
    public abstract class ViewControllerBase
    {
        #region Static content
        /// <summary>
        /// Shared by every controller and null until SetUIRoot runs, so any subclass constructor
        /// that parents its view under m_uiRoot needs that call made first.
        /// </summary>
        private static UIRoot _uiRoot;        
        public static UIRoot m_uiRoot
        {
            get {
                return _uiRoot;
            }
        }
        #endregion

        private System.Type _viewControllerType;

        /// <summary>
        /// Declares a new GetType that hides object.GetType. Through this class it returns the type
        /// passed to the constructor, not the runtime type.
        /// </summary>
        public System.Type GetType()
        {
            return this._viewControllerType;
        }

        protected ViewControllerBase(System.Type type)
        {
            this._viewControllerType = type;
            this._viewStateMachine = new ViewStateMachine();
        }

        private UnityEngine.GameObject _viewObject;
        public UnityEngine.GameObject viewObject
        {
            get
            {
                return _viewObject;
            }
            set
            {
                _viewObject = value;
            }
        }
            
        
        private ViewStateMachine _viewStateMachine;
        
        #region Main controls for all views        

        public static void SetUIRoot(UIRoot root)
        {
            _uiRoot = root;
        }      


        public void SetViewControls(Control[] controls)
        {
            _viewStateMachine.AddControls(controls);
        }
        #endregion

        public virtual void UpdateControls()
        {
            _viewStateMachine.Apply();
        }
        
        public virtual void OnViewCreation()
        {

        }
        
        public virtual void HandleBackAction()
        {

        }

        public virtual void PrepareViewBeforeShow()
        {

        }

        public virtual void ShowView()
        {
            // ShowView and HideView only toggle the view object's active state, so viewObject must
            // be assigned before either is called.
            viewObject.SetActive(true);
        }

        public virtual void PrepareViewBeforeHide()
        {

        }

        public virtual void HideView()
        {
            viewObject.SetActive(false);
        }
        
        public virtual void OnViewConstructed()
        {
            UpdateControls();
        }

        private bool _isPopViewCalled = false;
        
        protected virtual void PopView()
        {
            _isPopViewCalled = true;
        }

        public bool PopViewCalled
        {
            get
            {
                return _isPopViewCalled;
            }
        }

        /// <summary>
        /// Помечает вью как "выкинутое". То есть, она сейчас заменяется в навигационном контроллере и должна быть очищена.
        /// </summary>
        public void MarkViewAsQuickPopped()
        {
            _isPopViewCalled = true;
        }

        /// <summary>
        /// The view is destroyed whether or not the flag is set. The logged error only reports a
        /// close that bypassed both PopView and MarkViewAsQuickPopped.
        /// </summary>
        public virtual void DisposeView()
        {
            if (!_isPopViewCalled)
            {
                Debug.LogError(@"Функция PopView должна быть единственной точкой закрытия вьюхи. Смотри PopView функцию");                
            }
            NGUITools.Destroy(viewObject);
        }  



    }
}
