/*
 * Records the container's size and its children's x positions in Step, and can resize the
 * container to fit its children or lay them out from the left padding. Init fills Width, Height
 * and Step.
 */
using UnityEngine;

public class UIContentSizeFilter : MonoBehaviour
{

    /// <summary>
    /// 左侧padding
    /// </summary>
    public float Left;
    /// <summary>
    /// 右侧padding
    /// </summary>
    public float Right;
    /// <summary>
    /// 间距
    /// </summary>
    public float Space;
    /// <summary>
    /// 差值计算单位间距 delta + space
    /// </summary>
    [HideInInspector]
    public float Delta;

    [HideInInspector]
    public float Width = 1;
    [HideInInspector]
    public float Height = 1;
    /// <summary>
    /// 记录step步进
    /// </summary>

    [HideInInspector]
    public Vector3[] Step;

    public void Init()
    {
        GetSize();
        GetStepPos();
    }
    void GetSize()
    {
        Width = ((RectTransform)transform).rect.width;
        Height = ((RectTransform)transform).rect.height;
    }

    void Resize()
    {
      int count=  transform.childCount-1;
        count = count >= 0 ? count : 0;
      RectTransform rect = (RectTransform)transform;
       
        Delta = ((RectTransform)rect.GetChild(0)).rect.width;
        // Example: Left 10, Right 10, Space 5 and three children 50 wide give 10 + 10 + 2*5 + 3*50
        // = 180; at least one child is needed because Delta comes from child 0.
        Width = Left + Right + count * Space + transform.childCount * Delta;
        Height = rect.rect.height;
        rect.sizeDelta = new Vector2(Width, Height);
    }

    void RepositonChild()
    {
        Step = new Vector3[transform.childCount];
        int count = transform.childCount;
        // Children advance by Delta per index from the left padding; with Width 180, Left 10 and
        // Delta 50 they sit at -80, -30 and 20.
        float start = -Width * 0.5f + Left;
           for (int i = 0; i < count; i++)
        {
            Vector3 v = new Vector3(start + i * Delta, transform.localPosition.y,0);
           
            transform.GetChild(i).localPosition = v;
            Step[i]= v;
        }
    }
    void GetStepPos()
    {
        Step = new Vector3[transform.childCount];
        Vector3 v = transform.localPosition;
        for (int i = 0; i < Step.Length; i++)
        {
            // Step is filled from the last child backwards, keeping this transform's own y and z;
            // children at x -100, 0 and 100 give Step x values 100, 0 and -100.
            v.x = transform.GetChild(Step.Length-1-i).localPosition.x;
            Step[i] = v;
        }
    }
}
