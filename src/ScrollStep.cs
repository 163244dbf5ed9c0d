/*
 * Snaps a dragged content rect to a set of positions supplied by a UIContentSizeFilter. Dragging
 * moves the content directly; on release the next or previous step is chosen by drag direction,
 * Update eases toward it, and the step index is reported through EndSlowAtionCall. Init must run
 * first, since it prepares the steps and reads the view width.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScrollStep : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler{
    [Tooltip("Horizontal")]
    public bool Horizontal = true;
    [Tooltip("Vertical")]
    public bool Vertical;
    [Tooltip("弹性系数")]
    [Range(0, 100)]
    public float Elastic = 2;
    [Tooltip("移动系数")]
    public Vector2 Ratio = new Vector2(1, 1);

    public RectTransform Content;
    public UIContentSizeFilter sizeFilter;

    private Vector3 targetPos = Vector3.zero;
    private float _width;
    private float _time;

    private bool SlowAtion;
    private int sign = 1;
    private int _index;

    public UnityAction<int> EndSlowAtionCall;
    void Update() {
        if (SlowAtion) {
            // _time grows by Elastic per second and serves as the lerp factor, so the snap ends
            // after about 1/Elastic seconds; Elastic 2 takes about half a second.
            _time += Time.deltaTime * Elastic;

            Content.localPosition = Vector3.Lerp(Content.localPosition, targetPos, _time);

            SlowAtion = _time <= 1 ? true : false;

            if (!SlowAtion) {
                ExcuteEvent();
            }
        }
    }

    public void Init() {
        if (sizeFilter == null) {
            sizeFilter = Content.GetComponent<UIContentSizeFilter>();
        }

        sizeFilter.Init();

        targetPos = Content.localPosition;

        Rect r = ((RectTransform)transform).rect;
        _width = r.width;
    }

    public void OnBeginDrag(PointerEventData eventData) {
        _time = 0;
        SlowAtion = false;
    }

    public void OnDrag(PointerEventData eventData) {
        Vector3 pos = Content.localPosition;
        if (Horizontal) {
            // Only horizontal dragging moves the content, with each frame's delta capped at one
            // view width. Dragging right sets sign to -1, which later steps back one index.
            pos.x += Mathf.Clamp(eventData.delta.x, -_width, _width);
            sign = eventData.delta.x >= 0 ? -1 : 1;
        }
        Content.localPosition = pos;
    }

    public void OnEndDrag(PointerEventData eventData) {
        SlowAtion = true;

        GetStepPos();
    }

    private bool GetStepPos() {
        Vector3 pos = Content.localPosition;
        Vector3[] step = sizeFilter.Step;
        //计算边界

        if (Vector3.Distance(step[_index], pos) >= _width * 0.15f) {
            // Moves at most one step per release, clamped to the first and last step.
            _index = Mathf.Clamp(_index += sign, 0, step.Length - 1);

            targetPos = step[_index];
        }


        return targetPos != pos;
    }

    public void SetScrollStep(int index) {
        _index = Mathf.Clamp(index, 0, sizeFilter.Step.Length - 1);
        // This jumps straight to the step with no easing, ends a running snap and fires the end
        // callback at once.
        targetPos = sizeFilter.Step[_index];
        Content.localPosition = targetPos;  //过度中时直接设置为目标值
        SlowAtion = false;

        ExcuteEvent();
    }

    private void ExcuteEvent() {
        if (EndSlowAtionCall != null) {
            EndSlowAtionCall(_index);
        }
    }
}
