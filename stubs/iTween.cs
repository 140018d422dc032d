// Stand-in for iTween, outside code that can't be had here: PunchScale only, driven by the engine's frames.
using System;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Vector3 From;
    private Vector3 Amount;
    private float Duration;
    private float Elapsed;

    /// <summary>
    /// Pushes the scale out by amount and brings it back to where it was over time seconds; a new
    /// punch on the same object restarts from the scale it had before the first.
    /// </summary>
    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        iTween tween = target.GetComponent<iTween>();
        if (tween == null)
        {
            tween = target.AddComponent<iTween>();
            tween.From = target.transform.localScale;
        }
        tween.Amount = amount;
        tween.Duration = time;
        tween.Elapsed = 0;
    }

    #region MONO
    private void Update()
    {
        Elapsed += Time.deltaTime;
        if (Elapsed >= Duration)
        {
            transform.localScale = From;
            Destroy(this);
        }
        else
        {
            transform.localScale = From + Amount * (float)Math.Sin(Math.PI * Elapsed / Duration);
        }
    }
    #endregion
}
