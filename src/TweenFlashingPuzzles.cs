/*
 * Tweens a float that is written into the _Bright property of the sprite's material each time NGUI
 * renders the sprite or its draw call. The render hooks are attached on first access to value and
 * removed by Reset.
 */
using UnityEngine;

public class TweenFlashingPuzzles : UITweener
{
	private string _nameField = "_Bright";
	[Range(-1,2)]
	public float from;
	[Range(-1, 2)]
	public float to;

	bool _isCached = false;

	Material _material = null;

	UISprite _sprite = null;

	public float _currentValue;

	void Cache()
	{
		_sprite = GetComponent<UISprite>();
		_material = _sprite.material;

		_sprite.mOnRender += OnRender;

		if (_sprite.drawCall)
			_sprite.drawCall.onRender += OnRender;

		_isCached = true;
	}

	public void Reset()
	{
		if (_sprite != null)
		{
			_sprite.mOnRender -= OnRender;

			if (_sprite.drawCall != null)
				_sprite.drawCall.onRender -= OnRender;

			_sprite = null;
		}

		_material = null;
		_isCached = false;
	}

	private void OnRender( Material material )
	{
        material.SetFloat(_nameField, _currentValue);
	}

	public float value
	{
		get
		{
			if (!_isCached)
				Cache();

			return (_material != null) ? _currentValue : default(float);
		}
		set
		{
			if (!_isCached)
				Cache();

			// Writes are ignored until a material has been found.
			if (_material != null)
			{
				_currentValue = value;
			}
		}
	}

	protected override void OnUpdate( float factor, bool isFinished )
	{
		// factor is clamped into the from..to range, not interpolated. For example, with from 0.2
		// and to 1, a factor of 0.1 gives 0.2 and 0.5 gives 0.5.
		value = Mathf.Clamp( factor, from, to );
	}


	public override void SetStartToCurrentValue()
	{
		from = value;
	}

	public override void SetEndToCurrentValue()
	{
		to = value;
	}
}
