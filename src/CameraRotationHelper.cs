/*
 * Turns the camera about its local z axis between baseRotation and targetRotation. Setting lookUp
 * stops any running turn and starts a coroutine that blends from the current angle to the chosen
 * target over timeToMove seconds, shaped by curve.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraRotationHelper : MonoBehaviour
{
    public float timeToMove = 1;
    public float baseRotation = 0;
    public float targetRotation = -14;
    public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);
    private float curve_t;
    private bool _lookUp;
    private float startTime;
    private float targetRotationCurrent;
    private float baseRotationCurrent;
    private Coroutine lastCoroutine;

    public bool lookUp
    {
        get
        {
            return _lookUp;
        }
        // Restarting from the current angle lets a reversed request take over smoothly from
        // partway through the turn.
        set
        {
            if (lastCoroutine != null)
            {
                StopCoroutine(lastCoroutine);
            }
            _lookUp = value;
            startMoving();
        }
    }

    private void startMoving()
    {
        startTime = Time.time;
        if (_lookUp)
        {
            baseRotationCurrent = transform.localRotation.eulerAngles.z;
            targetRotationCurrent = targetRotation;
        }
        else
        {
            baseRotationCurrent = transform.localRotation.eulerAngles.z;
            targetRotationCurrent = baseRotation;
        }
        lastCoroutine = StartCoroutine(MoveByTime());
    }

    private IEnumerator MoveByTime()
    {
        // Going back uses the mirrored curve, 1 - curve(1 - t), so returning plays the same shape
        // backwards; with a linear curve both give 0.5 at mid-time.
        while ((startTime + timeToMove) > Time.time)
        {
            if(_lookUp)
            {
                curve_t = curve.Evaluate((Time.time - startTime) / timeToMove);
            }
            else
            {
                curve_t = 1 - curve.Evaluate(1 - (Time.time - startTime) / timeToMove);
            }
            // Quaternion.Lerp handles eulerAngles reporting -14 as 346, so the turn takes the
            // short way.
            transform.localRotation = Quaternion.Lerp(Quaternion.Euler(new Vector3(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y, baseRotationCurrent)), Quaternion.Euler(new Vector3(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y, targetRotationCurrent)), curve_t);
            yield return new WaitForEndOfFrame();
        }
        // Snaps to the exact target, which also covers timeToMove of 0, where the loop never runs.
        transform.localRotation = Quaternion.Euler(new Vector3(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y,_lookUp ? targetRotation : baseRotation));
        yield return null;
    }
}
