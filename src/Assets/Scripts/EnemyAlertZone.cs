/*
 * Alerts a group of enemies when the player's transform comes within sensorRange at the same
 * height, then keeps the alarm active for alarmDurartion seconds after the player leaves. Each
 * frame, Update works out the range and height state, alerts on entry, starts the countdown
 * coroutine on exit, and sets the siren and scanner glows. The timer or silenceAlarm clears
 * inAlert, and reset returns everything to the idle state.
 */
using System.Collections;
using UnityEngine;

public class EnemyAlertZone : MonoBehaviour
{
    public EnemyPatternBrain[] enemies;
    /// <summary>
    /// Seconds the alarm stays on after the player leaves range.
    /// </summary>
    public float alarmDurartion = 6f;
    /// <summary>
    /// Compared with the squared distance, so 7 gives a threshold of 49.
    /// </summary>
    public float sensorRange = 7f;
    public Renderer sirene_glow;
    public Renderer scanner_glow;

    private Transform clark_trans;
    private Transform sensor_trans;

    private bool inRange;
    private bool inAlert;
    private bool upHigh;


    public void Awake()
    {
        // The transform reference is read once here, so a later change to Common's field is not
        // seen.
        clark_trans = Common.clarkFigure_trans;
        sensor_trans = gameObject.transform;
        if (sirene_glow != null)
        {
            sirene_glow.enabled = false;
        }
        if (scanner_glow != null)
        {
            scanner_glow.enabled = true;
        }
    }

    public void reset()
    {
        if (sirene_glow != null)
        {
            sirene_glow.enabled = false;
        }
        if (scanner_glow != null)
        {
            scanner_glow.enabled = true;
        }
        inRange = false;
        inAlert = false;
        upHigh = false;
        StopAllCoroutines();
    }


    public void Update()
    {
        // A height difference of 0.1 or more turns detection and both glows off.
        if (Mathf.Abs(sensor_trans.position.y - clark_trans.position.y) < 0.1f)
        {
            upHigh = false;
        }
        else
        {
            upHigh = true;
        }
        if (((clark_trans.position - sensor_trans.position).sqrMagnitude < sensorRange * sensorRange) && !upHigh)
        {
            // Enemies are alerted only on entry. While a countdown from an earlier exit is
            // running, re-entry neither alerts nor stops it. The alarm still silences, and the
            // next in-range frame alerts again.
            if (!inAlert)
            {
                foreach (var enemy in enemies)
                {
                    enemy.alert();
                }
                inRange = true;
                inAlert = true;
                StopAllCoroutines();
            }
        }
        else
        {
            // inRange makes the countdown start once per exit rather than every frame out of
            // range.
            if (inRange)
            {
                inRange = false;
                StartCoroutine(timeAlarmDuration());
            }
        }
        if (upHigh)
        {
            if (sirene_glow != null)
            {
                sirene_glow.enabled = false;
            }
            if (scanner_glow != null)
            {
                scanner_glow.enabled = false;
            }
        }
        else
        {
            if (inAlert)
            {
                if (sirene_glow != null)
                {
                    sirene_glow.enabled = true;
                }
                if (scanner_glow != null)
                {
                    scanner_glow.enabled = false;
                }
            }
            else
            {
                if (sirene_glow != null)
                {
                    sirene_glow.enabled = false;
                }
                if (scanner_glow != null)
                {
                    scanner_glow.enabled = true;
                }
            }
        }
    }

    private IEnumerator timeAlarmDuration()
    {
        yield return new WaitForSeconds(alarmDurartion);
        silenceAlarm();
    }

    /// <summary>
    /// Public, so the alert can be ended from outside; it also cancels any pending countdown.
    /// </summary>
    public void silenceAlarm()
    {
        inAlert = false;
        StopAllCoroutines();
    }
}
