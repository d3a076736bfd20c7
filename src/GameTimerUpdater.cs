/*
 * Shows the game duration on this object's UILabel, rewriting the text only in frames where the
 * duration has changed.
 */
using UnityEngine;
using Assets.Scripts.Shared.Statistics;

public class GameTimerUpdater : MonoBehaviour
{
	#region Fields

	private UILabel _labelTimer;
	private int     _oldTime;

	#endregion

	#region MonoBehaviour

	void Awake()
	{
		_labelTimer = GetComponent<UILabel>();
	}

	void Update()
	{
		var timerValue = Statistics.GetGameDuration();

		if (_oldTime != timerValue)
		{
			_labelTimer.text = Statistics.GetGameDurationWithSpaces();
			_oldTime = timerValue;
		}
	}

	#endregion
}
