/*
 * Drives a two-sided toggle: a knob slides between its starting position and the mirror of that
 * position across x = 0, with a label on each side. Clicking the knob or either label flips the
 * state, recolours the labels and tweens the knob. The callback passed to the constructor receives
 * the new state once the tween finishes. The state starts as true, which matches the knob's
 * starting position.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class SliderBtn : UIBase
{
    protected Button _btn;
    protected Button _leftBtn;
    protected Button _rightBtn;
    protected Color _backColor;
    protected Color _foreColor = Color.black;

    protected Text _leftTxt;
    protected Text _rightTxt;

    protected Vector3 _leftPos;
    protected Vector3 _rightPos;

    protected UnityEngine.Events.UnityAction<bool> _action;

    protected bool _state;

    public bool State => _state;
    protected float _time = 0.2f;
    public SliderBtn(Transform t, UnityEngine.Events.UnityAction<bool> call = null) : base(t)
    {
        _state = true;
        _action = call;
    }

    protected override void GetComponent()
    {
        _btn = transform.Find("Image").GetComponent<Button>();
        _leftBtn = transform.Find("Button_Left").GetComponent<Button>();
        _leftTxt = _leftBtn.transform.GetChild(0).GetComponent<Text>();
        _rightBtn = transform.Find("Button_Right").GetComponent<Button>();
        _rightTxt = _rightBtn.transform.GetChild(0).GetComponent<Text>();

        // The label colours as found become the highlighted and dimmed colours.
        _foreColor = _leftTxt.color;
        _backColor = _rightTxt.color;

        _leftPos = _btn.transform.localPosition;
        // Mirrored across x = 0, so a knob starting at x = -40 moves to x = 40.
        _rightPos = new Vector3(-_leftPos.x, _leftPos.y, _leftPos.z);
    }

    protected override void AddEvent()
    {
        AddBtnEvent(_btn, BtnCall);
        AddBtnEvent(_rightBtn, BtnCall);
        AddBtnEvent(_leftBtn, BtnCall);
    }

    protected void BtnCall()
    {
        _state = !_state;
        // True highlights the left label and dims the right one.
        _leftTxt.color = _state ? _foreColor : _backColor;
        _rightTxt.color = _state ? _backColor : _foreColor;

        _btn.transform.DOLocalMove(_state ? _leftPos : _rightPos, _time).SetEase(Ease.InOutQuad).OnComplete(()=> 
        {
            if (_action != null)
            {
                _action(_state);
            }
        });
    }

    /// <summary>
    /// Only stores the colour, state and tween time. The labels and knob are updated by the next
    /// BtnCall, which first flips the stored state.
    /// </summary>
    public void SetData(Color col, bool state = false, float time = 0.2f)
    {
        _foreColor = col;
        _state = state;
        _time = time;
    }
}
