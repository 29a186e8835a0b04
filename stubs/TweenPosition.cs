// Stand-in for NGUI's TweenPosition (outside code, not served): moves its transform's localPosition
// from `from` to `to`, or back, over `duration` seconds. A tween that has not played rests at `to`.
using System;
using UnityEngine;

public class TweenPosition : MonoBehaviour {
    public Vector3 from;
    public Vector3 to;
    public float duration = 1f;
    float factor = 1f;
    float direction;

    public void PlayForward() {
        direction = 1f;
        enabled = true;
    }

    public void PlayReverse() {
        direction = -1f;
        enabled = true;
    }

    public void ResetToBeginning() {
        factor = 0f;
        Sample();
    }

    void Update() {
        if (direction == 0f) {
            return;
        }
        factor = Math.Clamp(factor + direction * Time.deltaTime / duration, 0f, 1f);
        Sample();
        if (factor == 0f || factor == 1f) {
            direction = 0f;
        }
    }

    void Sample() {
        transform.localPosition = new Vector3(from.x + (to.x - from.x) * factor, from.y + (to.y - from.y) * factor, from.z + (to.z - from.z) * factor);
    }
}
