/*
 * Runs a per-second level countdown shown as mm:ss and fails the level with Result.CountDown 1.5
 * seconds after it reaches zero; SecondDelay lets other code extend the remaining time through the
 * static s_Instance.
 */
using System.Collections;
using System.Collections.Generic;
using ETModel;
using UnityEngine;
using UnityEngine.UI;

public class UICountDown : BaseUI
{
	[Header("倒计时")]
	[Range(0,3600)]
	public int second = 90;
    public int secondDelay = 2;

	[SerializeField] protected Text timeText;

	public static UICountDown s_Instance;
	
	void Start ()
	{
		s_Instance = this;
		StartCoroutine(CountDownTime());
		// The coroutine has already run to its first yield, so the loop test was made against the
		// inspector value before this map time replaces it.
		second = GameControllerComponent.Instance.curMapConfig.Time;
    }

    public void SecondDelay()
    {
        second = second + secondDelay;
    }
	
	protected static string FormatTime(float seconds)
	{
		System.Text.StringBuilder format = new System.Text.StringBuilder();
		// Only Minutes and Seconds are printed, so whole hours drop out: 90 gives 01:30, and 3690
		// also gives 01:30.
		System.TimeSpan ts = new System.TimeSpan(0, 0, 0, System.Convert.ToInt32(seconds));
		format.Append(ts.Minutes.ToString("00"));
		format.Append(":");
		format.Append(ts.Seconds.ToString("00"));
		return format.ToString();
	}

	private IEnumerator CountDownTime()
	{
        WaitForSeconds delay = new WaitForSeconds(1);
        while (second > 0)
        {
        	yield return delay;
        	second--;
	        timeText.text = FormatTime(second);
        }
        yield return new WaitForSeconds(1.5f);
        GameControllerComponentSystem.LevelFailed(GameControllerComponent.Instance, (int)Result.CountDown);
	}
}
