using System.Collections;
using UnityEngine;

/// <summary>
/// Flies this object in world space from one point to another over Duration seconds.
/// </summary>
public class MoveFromTo : MonoBehaviour
{
    public float Duration = 1f;

    private Coroutine _move;

    public void MoveTo(Vector3 from, Vector3 to)
    {
        if (_move != null)
        {
            StopCoroutine(_move);
        }
        _move = StartCoroutine(move(from, to));
    }

    private IEnumerator move(Vector3 from, Vector3 to)
    {
        for (float time = 0; time < Duration; time += Time.deltaTime)
        {
            transform.position = Vector3.Lerp(from, to, time / Duration);
            yield return null;
        }
        transform.position = to;
        _move = null;
    }
}
