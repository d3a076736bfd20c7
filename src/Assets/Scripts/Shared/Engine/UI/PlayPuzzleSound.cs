/*
 * Plays an audio clip for one chosen trigger: an NGUI pointer event, enabling, disabling or a
 * delay after enabling. Nothing plays unless MusicPlayer.isSoundEnabled is set. Pointer events
 * also need this component and any UIButton on the object to be enabled.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI
{
	public class PlayPuzzleSound : MonoBehaviour
	{
	    public AudioClip audioClip;

        [Range(0f, 1f)]
	    public float volume = 1f;

        [Range(0f, 2f)]
		public float pitch = 1f;

        [Range(0f, 2f)] public float customTime = 0.5f;

        public Trigger trigger;
		
		/// <summary>
		/// Last hover state, reused as the pressed state under the OnPress trigger, so repeated
		/// events with the same value play only once.
		/// </summary>
		bool mIsOver = false;

		bool canPlay
		{
			get { 
					if (!enabled) return false;
					UIButton btn = GetComponent<UIButton>();
					return btn == null || btn.isEnabled;
				}
		}
            
		void OnEnable () {
			if (trigger == Trigger.OnEnable) Play();
			if (trigger == Trigger.OnCustomSeconds) StartCoroutine(custom());
	    }

	    IEnumerator custom()
	    {
	        yield return new WaitForSeconds(customTime);
	        if (trigger == Trigger.OnCustomSeconds) Play();
	    }

		void OnDisable ()
		{
			// Stopping coroutines drops a pending delayed sound when the object is disabled before
			// the delay ends.
			StopAllCoroutines();
			if (trigger == Trigger.OnDisable) Play();
		}

		void OnHover (bool isOver)
		{
			if (trigger == Trigger.OnMouseOver)
			{
				if (mIsOver == isOver) return;
				mIsOver = isOver;
			}
			if (canPlay && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Play();
		}

		void OnPress (bool isPressed)
		{
			if (trigger == Trigger.OnPress)
			{
				if (mIsOver == isPressed) return;
				mIsOver = isPressed;
			}

			if (canPlay && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Play();
		}

		void OnClick () { if (canPlay && trigger == Trigger.OnClick) Play(); }

		void OnSelect (bool isSelected)
		{
			// A deselect always counts as hover-out; a select counts as hover-in only under
			// controller input.
			if (canPlay && (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller))
				OnHover(isSelected);
		}

		public void Play ()
		{
			if (MusicPlayer.isSoundEnabled)
				NGUITools.PlaySound(audioClip, volume, pitch);
		}

		public enum Trigger
		{
			OnClick,
			OnMouseOver,
			OnMouseOut,
			OnPress,
			OnRelease,
			/// <summary>
			/// No handler here plays Custom; such sounds come from calling Play directly.
			/// </summary>
			Custom,
            OnCustomSeconds,
            OnEnable,
            OnDisable
		}
	}
}
