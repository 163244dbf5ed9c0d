/*
 * Eases a RectTransform's anchored position toward a target in a coroutine and calls an optional
 * callback once on arrival; starting a new move stops the running one first, so moves do not
 * overlap.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class UIAnchorAnim : MonoBehaviour {
    RectTransform _rTransform;

    Vector2 _end = Vector2.zero;
    Coroutine _cor;
    float _speed;
	UnityAction _call;

    void Start() {
        _rTransform = (RectTransform)transform;
    }

	public void AnchorMove(Vector3 end,float speed,UnityAction call = null )
	{
		_end = end;
		_speed = speed;
		_call = call;
		StopCor(_cor);
		_cor = StartCoroutine(AnchorMove());
	}

	IEnumerator AnchorMove()
	{
		float t = 0;
		while (t <= 1)
		{
			// The lerp factor rises by speed per second, so speed 1 ends after about one second.
			t += Time.deltaTime * _speed;
			_rTransform.anchoredPosition = Vector2.Lerp(_rTransform.anchoredPosition, _end, t);
			yield return 5;
		}
		if (_call!=null)
		{
			_call();
			_call = null;
		}
	}

	public void StopCor(Coroutine cor)
	{
		if (cor != null)
		{
			StopCoroutine(cor); cor = null;
		}
	}

}
