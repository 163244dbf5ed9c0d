/*
 * Small popup for choosing whether to share a video or a picture. Its root is itself a button that
 * hides it. The two choice buttons get localized labels, hide the popup and pass true for video or
 * false for picture to Action when one is set.
 */
using UnityEngine.UI;

public class ShareMediaPanel : UIBase {
	private Button _close;
	private Button _video;
	private Button _picture;

	private Text _videoTxt;
	private Text _picTxt;

	public UnityEngine.Events.UnityAction<bool> Action;
	public ShareMediaPanel(UnityEngine.Transform t) : base(t) {
	}

	public ShareMediaPanel(UnityEngine.GameObject o) : base(o) {
	}

	protected override void GetComponent() {
		_close = transform.GetComponent<Button>();
		_video = transform.Find("Video").GetComponent<Button>();
		_videoTxt = _video.transform.Find("Text").GetComponent<Text>();
		_videoTxt.text = MultiLanguage.Instance.GetLang("Video");
		_picture = transform.Find("Picture").GetComponent<Button>();
		_picTxt = _picture.transform.Find("Text").GetComponent<Text>();
		_picTxt.text = MultiLanguage.Instance.GetLang("Picture");
	}


	protected override void AddEvent() {
		AddBtnEvent(_close, CloseBtnCall);
		AddBtnEvent(_video, VideoBtnCall);
		AddBtnEvent(_picture, PictureBtnCall);
    }

	private void CloseBtnCall()
	{
		SetActive(false);
	}

	private void VideoBtnCall()
	{
		EvenCall(true);
	}

	private void PictureBtnCall()
	{
		EvenCall(false);
	}
	private void EvenCall(bool videoOrPicture) {
		SetActive(false);
		if (Action!=null)
		{
			Action(videoOrPicture);
		}
	}
}
