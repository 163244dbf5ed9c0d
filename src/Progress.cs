/*
 * Wraps a fill Image and a Text that show the progress of video generation.
 */
using UnityEngine;
using UnityEngine.UI;

public class Progress : UIBase
{
    Image _image;
    Text _text;
    public Progress(Transform t) : base(t)
    {

    }

    protected override void GetComponent()
    {
        _image = transform.Find("Progress").GetComponent<Image>();
        _text = transform.Find("Text").GetComponent<Text>();
    }

    public void Init()
    {
        if (_image != null)
        {
            _image.fillAmount = 0;
        }
        SetTxt(MultiLanguage.Instance.GetLang("Generating video") + "...");
        // Uses black text only when the main background image is exactly white, and white text
        // otherwise.
        SetTextColor(BackgroundCfg.Instance.MainItem.BGImage.color == Color.white ? Color.black : Color.white);
    }

    public void SetTxt(string txt)
    {
        if (_text != null)
        {
            _text.text = txt;
        }
    }

    public void SetTextColor(Color col)
    {
        if(_text != null)
        {
            _text.color = col;
        }
    }


    /// <summary>
    /// value is written straight to the Image's fillAmount; Init resets it to 0.
    /// </summary>
    public void SetFloat(float value)
    {
        if (_image != null)
        {
            _image.fillAmount = value;
        }
    }

}
