/*
 * Animates a number label from a start value to an end value. BeginCounting records the range,
 * shows the start value and starts Advance with a new id. Any older Advance still running sees the
 * id change and stops, and only the coroutine with the current id sets IsDone. Set formats the
 * value with an optional '+'. When called from the animation, it plays a scale pop and, for Point
 * counters, a sound.
 */
using System;
using System.Collections;
using UnityEngine;

public class CountingWidget : MonoBehaviour
{
    public enum CountingType
    {
        Point,
        Etc
    };

    public CountingType type;
    public UILabel labelNumber;
    public float interval;
    public bool useSign = true;
    public float poppingEffectScale = 1.0f;
    public float delay = 0.5f;

    /// <summary>
    /// Last value written by Set. Set returns early when asked for the same value again, so effects
    /// and sounds do not repeat for an unchanged number.
    /// </summary>
    int _curNumber = -1;
    int _startNumber;
    int _endNumber;
    float _duration;
    bool _isDone;
    int _id;

    Vector3 _initialScale;

    public bool IsDone
    {
        get { return this._isDone; }
    }

    void Awake()
    {
        this._initialScale = this.labelNumber.transform.localScale;
    }

    public void BeginCounting(int start, int end, float duration)
    {
        this._startNumber = start;
        // Int32.MinValue lets the Set(start) below write even when start equals the value already
        // shown.
        this._curNumber = Int32.MinValue;
        this._endNumber = end;
        this._duration = duration;
        this._isDone = false;

        this.Set(start);
        StartCoroutine(this.Advance(++this._id));
    }

    public void Set(int val, bool playEffect = false)
    {
        if (this._curNumber == val)
            return;

        if (this.useSign == true)
        {
            // Zero gets no sign, so with useSign a zero shows as '0' and negatives keep their own
            // '-'.
            if (val > 0)
            {
                this.labelNumber.text = string.Format("+{0}", val);
            }
            else
            {
                this.labelNumber.text = string.Format("{0}", val);
            }
        }
        else
        {
            this.labelNumber.text = string.Format("{0}", val);
        }

        if (playEffect == true && this.poppingEffectScale != 1.0f)
        {
            this.labelNumber.transform.localScale = this._initialScale*this.poppingEffectScale;
            TweenScale.Begin(this.labelNumber.gameObject, 0.03f, this._initialScale);
        }

        if (playEffect == true && this.type == CountingType.Point)
        {
            UISoundPack.Instance.PlaySound(UISoundType.PointUp);
        }

        this._curNumber = val;
    }

    private IEnumerator Advance(int id)
    {
        if (this.delay > 0.0f)
        {
            yield return new WaitForSeconds(this.delay);
        }

        // When start equals end, the end value is shown, a quarter of the duration passes, and
        // counting finishes.
        if (this._endNumber - this._startNumber == 0)
        {
            this.Set(this._endNumber);
            yield return new WaitForSeconds(this._duration*0.25f);
            if (this._id == id)
                this._isDone = true;
            yield break;
        }

        // With interval <= 0 the value is interpolated every frame by elapsed/duration. For
        // example, 100 to 200 over 0.5s shows 120 after 0.1s.
        if (this.interval <= 0)
        {
            float elapsed = 0;

            while (this._id == id)
            {
                float ratio = elapsed / this._duration;
                if (ratio >= 1)
                {
                    this.Set(this._endNumber);
                    break;
                }

                int current = (int) (this._startNumber + (this._endNumber - this._startNumber) * ratio);
                this.Set(current, playEffect: true);

                elapsed += Time.deltaTime;
                yield return null;
            }
        }
        else
        {
            // Otherwise the value steps every interval seconds by delta*interval/duration,
            // truncated and at least 1 in size. For example, delta 100, interval 0.1 and duration
            // 0.5 give steps of 20. A step past the end is clamped to the end value.
            int delta = this._endNumber - this._startNumber;
            int incVal = (int) (delta*this.interval/this._duration);
            if (delta > 0)
            {
                incVal = Mathf.Max(incVal, 1);
            }
            else
            {
                incVal = Mathf.Min(incVal, -1);
            }
            int inced = 0;

            while (this._id == id)
            {
                if (delta > 0 && inced >= delta || delta < 0 && inced <= delta)
                {
                    this.Set(this._endNumber);
                    break;
                }

                inced += incVal;
                int current = this._startNumber + inced;
                if (delta > 0 && current > this._endNumber || delta < 0 && current < this._endNumber)
                {
                    current = this._endNumber;
                }
                this.Set(current, playEffect: true);
                yield return new WaitForSeconds(this.interval);
            }
        }

        if (this._id == id)
            this._isDone = true;
    }
}
