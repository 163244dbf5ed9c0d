/*
 * Extends the confirm window with a second button that closes the window and reports a negative
 * answer, so one callback receives true from confirm and false from cancel. Its lookups, listener
 * wiring and colour handling each run the base step first and then add the cancel button's part.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CancelConfirmWin : ConfirmWin
{
    public CancelConfirmWin(GameObject obj) : base(obj)
    {
    }

    public CancelConfirmWin(Transform t) : base(t)
    {
    }

    #region 成员变量
    protected Button _cancelBtn;
    protected Text _cancelBtnTxt;

    protected Color _cancelColor = new Color();
    #endregion

    #region 重写
    protected override void GetComponent()
    {
        
        base.GetComponent();
        _cancelBtn = transform.GetChild(0).Find("Button_Cancel").GetComponent<Button>();
        _cancelBtnTxt = _cancelBtn.transform.GetChild(0).GetComponent<Text>();
        // The text colour read here is the default that the parameterless SetColor puts back.
        _cancelColor = _cancelBtnTxt.color;
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        _cancelBtn.onClick.AddListener(CancelBtnCall);
    }
    /// <param name="msgColor"></param>
    /// <param name="cancelBtnColor"></param>
    /// <param name="confirmBtnColor"></param>
    public void SetColor(Color msgColor,Color cancelBtnColor, Color confirmBtnColor)
    {
        SetColor(msgColor, confirmBtnColor);
        _cancelBtnTxt.color = cancelBtnColor;
    }
    public override void SetColor()
    {
        base.SetColor();
        _cancelBtnTxt.color = _cancelColor;
    }
    #endregion

    #region 公共
    public WinBase ShowMsg(string msg, UnityAction<bool,bool> call=null, string btnTxt = "Confirm",string cancelBtnTxt= "Cancel")
    {
        _cancelBtnTxt.text = cancelBtnTxt;
        return base.ShowMsg(msg, call, btnTxt);
    }

    /// <summary>
    /// Closes before invoking BtnCall, passing false as the first argument where the confirm path
    /// passes true.
    /// </summary>
    protected void CancelBtnCall()
    {
        Close();
        if (BtnCall != null)
        {
            BtnCall(false,false);
        }
    }
    #endregion
}
