/*
 * Runs a 90-second turn timer while IsUse is set. The Image fill shrinks from 1 to 0, and the
 * seconds left appear in the text during the last 9 seconds. At zero the timer stops and ends the
 * turn through UIController. Time spent while the app is paused is added back from a stopwatch.
 */
using UnityEngine;

using System;
using Assets.Revolve.Scripts.Battle.View;
using UnityEngine.UI;
using System.Diagnostics;

public class TurnTimerController : MonoBehaviour {
    private const float AlertLimiTime = 9.0f;

    [HideInInspector]
    public bool IsUse;

    [SerializeField]
    private Image _image;

    [SerializeField]
    private Text _timerText;

    private float time;

    private float NowTimer = 0;

    private float vec = 1;

    float TimeOut = 90;
    private readonly Stopwatch _stopwatch = new Stopwatch();

    // Use this for initialization
    void Start ()
    {
        IsUse = false;
        Reset();
	}

    public void Reset()
    {
        _image.fillAmount = 1;
        _timerText.enabled = false;
        NowTimer = 0;
        vec = -1;
        time = 1;
    }

    void Update()
    {
        if (!IsUse)
        {
            return;
        }

        NowTimer += Time.deltaTime;
        if (NowTimer >= TimeOut)
        {
            NowTimer = TimeOut;
        }
        float TimeAmount = NowTimer / TimeOut;
        _image.fillAmount = 1 - TimeAmount;

        if((TimeOut - NowTimer) <= AlertLimiTime)
        {
            float TimeOutJudge = TimeOut - NowTimer;
            _timerText.enabled = true;
            // CeilToInt rounds up, so 8.2 seconds left shows 9, and the text reads 1 until time
            // fully runs out.
            _timerText.text = String.Format("{0:0}", Mathf.CeilToInt(TimeOutJudge));
        }

        if (NowTimer >= TimeOut)
        {
            IsUse = false;
            _timerText.enabled = false;
            UIController.Instance.SetTurnEnd();
        }
    }

	void OnApplicationPause (bool pauseStatus)
	{

		if (pauseStatus) {
			if ( !IsUse ) {
				return;
			}
			_stopwatch.Reset ();
			_stopwatch.Start ();
		} else {
			if ( !IsUse ) {
				return;
			}
			_stopwatch.Stop ();

			// Adding the paused time can push NowTimer past TimeOut; the next Update then clamps
			// it and ends the turn.
			NowTimer = NowTimer + (_stopwatch.ElapsedMilliseconds * 0.001f);
			_stopwatch.Reset ();
		}
	}
}
