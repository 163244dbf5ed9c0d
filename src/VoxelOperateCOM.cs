/*
 * A touch controller that turns finger gestures into painting, rotating, panning and zooming of a
 * voxel model. One finger paints the voxel under it, either on a quick tap or after resting about
 * 0.2 s, and rotates the view when dragged fast; two fingers pan or pinch-zoom. Pitch lives on the
 * parent _operat, yaw and position on the first child _dummy, and scale on this transform.
 * Gestures accumulate into targetMove, targetScale and tVerAng, which DOTween tweens or the
 * CorScale coroutine then chase. Review mode locks input and runs a timed yaw swing whose end
 * depends on StopRotateCall being called twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class VoxelOperateCOM : MonoBehaviour
{

    public Transform _operat;                 //操作物
    public Transform _dummy;                    //虚父集

    /// <summary>
    /// Finger spread in pixels that TouchScale measures against; it is moved forward after each
    /// applied step, so zoom adds up from increments.
    /// </summary>
    private float touchDis = 0;                //手指位置距离
    /// <summary>
    /// Hold timer that grows only while a voxel is under a resting or slow finger; at batTime or
    /// more, drags paint continuously.
    /// </summary>
    private float batDelta = 0;                //位置误差
    private float tapTime = 0;                 //长按时间
    private VoxelModelCOM modelCOM;            //VoxelModelCOM
    /// <summary>
    /// Armed on each one-finger release and cleared by the first painting hold or drag, so such a
    /// gesture vibrates at most once.
    /// </summary>
    private bool vibrate = false;              //是否震动

    public bool OperatLock = false;            //操作物锁，避免误阻，影响展示体验
    public bool RaycastLock = false;           //射线检测锁，控制禁止填色
    public bool IsRotate = false;              //打断绘制
    public bool IsVideo = false;               //视频
    public bool IsRotating = false;            //是否旋转中
    private Coroutine _corRotate = null;       //Routine
    private Coroutine scaleCor;                //Scale Corotine
    private bool reviewState = false;
    private float progress = 0.0f;             //激活进度条

    private readonly float scaleMin = 1f;      // 最小缩放
    private readonly float scaleMax = 8f;      // 最大缩放

    /// <summary>
    /// Pinch gain: a spread change of 100 px changes scale by 0.3.
    /// </summary>
    private readonly float scaleRatio = 0.003f;    // τ （比例测算）
    private readonly float moveRatio = 0.03f;      // ξ （比例测算）

    private readonly float limitDown = -65f;   // 向下偏角，也是上偏角
    private readonly float limitUp = 85f;

    private readonly float batTime = 0.3f;      //定帧触碰时间
    private Ray _ray = new Ray();
    private RaycastHit _hit = new RaycastHit();
    private Vector3 scale = new Vector3();        //记录scale
    private Vector3 targetMove = Vector3.zero;    //目标移动位置
    private Vector3 targetScale = Vector3.one;    //目标缩放尺度
    private Vector3 tVerAng = Vector3.zero;       //目标角度
    /// <summary>
    /// True when no CorScale coroutine is running; it gates StartCorScale so a running coroutine is
    /// retargeted and not restarted.
    /// </summary>
    private bool sflag = true;

    private void Awake()
    {
        // The pivot hierarchy is fixed here: parent, this object, first child. The rotate, move
        // and reset code relies on that order.
        _operat = transform.parent;
        _dummy = transform.GetChild(0);
        modelCOM = GetComponent<VoxelModelCOM>();
    }

    private void Update()
    {
        if (OperatLock)
        {
            if (!IsVideo)
            {
                // IsRotating is set only after AsyncRotate's 0.2 s delay, so touches in that first
                // moment do not abort the preview.
                if (Input.touches.Length > 0 && IsRotating)
                {
                    StopPreviewRotate();
                    OperatLock = false;
                    // Syncs the yaw target with the pose where the animation stopped, so the next
                    // drag continues from there and does not snap back.
                    tVerAng = _dummy.localEulerAngles;
                }
            }
        }
        else
        {
            if (Input.touches.Length > 0 && !EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId))
            {
                TouchTransform();
            }
        }
    }

    /// <summary>
    /// 手势
    /// </summary>
    public void TouchTransform()
    {
        if (Input.touches.Length == 1)//一指情况
        {
            if (Input.touches[0].phase == TouchPhase.Began)//按下时
            {
                tapTime = Time.realtimeSinceStartup;
            }
            else if (Input.touches[0].phase == TouchPhase.Stationary)//定帧时
            {
                BatRayCastPoint();
            }
            else if (Input.touches[0].phase == TouchPhase.Moved)//移动时
            {
                // With the hold timer full, a drag paints each voxel it crosses instead of
                // rotating.
                if (!IsRotate && batDelta >= batTime)//打断定帧
                {
                    RayCastPoint(Input.touches[0].position, vibrate);
                    vibrate = false;
                }
                else if (!IsRotate && !IsTouchRotate(Input.touches))
                {
                    BatRayCastPoint();
                }
                else
                {
                    // From here until release the gesture stays a rotation, and later slow moves
                    // are not treated as holds.
                    IsRotate = true;
                    batDelta = 0;
                    TouchRotate(Input.touches);
                }
            }
            else if (Input.touches[0].phase == TouchPhase.Ended)//离开时
            {
                // A release within 0.15 s of touch-down with no rotation counts as a tap and
                // paints once, without vibration.
                if (Time.realtimeSinceStartup - tapTime < 0.15 && !IsRotate)//短按
                {
                    RayCastPoint(Input.touches[0].position, false);
                }
                vibrate = true;
                tapTime = batDelta = 0;
                IsRotate = false;
                modelCOM.AdQuest = true;
            }
        }
        else if (Input.touches.Length == 2)//二指情况
        {
            if (batDelta != 0)
            {
                // Clears the hold timer, so a later one-finger gesture has to rest again before it
                // paints.
                batDelta = 0;
            }
            // The pinch baseline is refreshed whenever a finger begins or both rest, so a zoom starts
            // from the current spread and does not jump.
            if (AnyTouchPhase(TouchPhase.Began) || AllToucPhase(TouchPhase.Stationary))
            {
                touchDis = TwoTouchDistance(Input.touches);
            }
            if (AnyTouchPhase(TouchPhase.Moved))
            {
                // Fingers moving in roughly the same direction (dot product above 0) pan; opposite
                // directions, or one finger holding still, zoom.
                if (IsTouchMove(Input.touches))//移动位置
                {
                    TouchMove(Input.touches);
                }
                else//伸缩
                {
                    TouchScale(Input.touches);
                }
            }
        }
    }

    /// <summary>
    /// 计算定帧时间
    /// </summary>
    private void BatDeltaTime()
    {
        // The 1.5 factor fills batTime 0.3 after 0.2 s of real time.
        batDelta += Time.deltaTime * 1.5f;
    }
    /// <summary>
    /// 判断所有手指状态
    /// </summary>
    /// <param name="phase"></param>
    /// <returns></returns>
    private bool AllToucPhase(TouchPhase phase)
    {
        for (int i = 0; i < Input.touches.Length; i++)
        {
            if (Input.touches[i].phase != phase)
                return false;
        }
        return true;
    }

    /// <summary>
    /// 判断单个手指状态
    /// </summary>
    /// <param name="phase"></param>
    /// <returns></returns>
    private bool AnyTouchPhase(TouchPhase phase)
    {
        for (int i = 0; i < Input.touches.Length; i++)
        {
            if (Input.touches[i].phase == phase)
                return true;
        }
        return false;
    }


    /// <summary>
    /// 根据deltaPosition移动
    /// </summary>
    public void TouchMove(Touch[] touchs)
    {
        // Only the first finger's delta drives the pan. At scale 1, a 100 px drag moves the target
        // 3 world units, and the amount shrinks as the model is zoomed in.
        Vector3 deltaMove = touchs[0].deltaPosition * moveRatio * RatioR();
        targetMove += deltaMove;
        MoveDummy(targetMove);
    }

    private void MoveDummy(Vector3 pos, float t = 0.3f, Ease ease = Ease.OutCubic)
    {
        _dummy.DOMove(pos, t).SetEase(ease);
    }

    /// <summary>
    /// 纠正角度
    /// </summary>
    /// <param name="euler"></param>
    /// <returns></returns>
    public float TransEuler(float euler)
    {
        // Maps Unity's 0–360 Euler range into a signed range so clamps work: 300 becomes -60,
        // while 90 stays 90.
        return euler > 270 ? euler - 360 : euler;
    }

    /// <summary>
    /// 根据scale计算权衡比率
    /// </summary>
    /// <returns></returns>
    private float RatioR()
    {
        // Damping factor that falls as zoom grows: scale 1 gives 1, scale 5 gives 1 - 0.5² = 0.75,
        // and scale 8 gives about 0.23. Clamp01 keeps it from going negative.
        return 1 - Mathf.Clamp01(Mathf.Pow((transform.localScale.x - 1) * 0.125f, 2));
    }

    /// <summary>
    /// 根据deltaPosition旋转
    /// </summary>
    public void TouchRotate(Touch[] touchs)
    {
        float _r = RatioR();
        // Weighting by the absolute components of the normalized drag splits a diagonal drag
        // between pitch and yaw, and a pure horizontal drag leaves pitch unchanged.
        Vector2 nord = touchs[0].deltaPosition.normalized;
        Vector2 delt = touchs[0].deltaPosition;
        Vector3 _angle = _operat.eulerAngles;

        // Pitch is built from the current, possibly mid-tween, angle. At scale 1, a 10 px upward
        // drag adds 6 degrees before the -65..85 clamp.
        float tempDeg = TransEuler(_angle.x) + delt.y * Mathf.Abs(nord.y) * _r * 0.6f;
        _angle.x = Mathf.Clamp(tempDeg, limitDown, limitUp);
        RotateOperate(_angle);

        // Yaw, unlike pitch, adds up in the tVerAng target, so fast swipes stack up even while
        // tweens lag behind.
        tVerAng.y += (-delt.x) * Mathf.Abs(nord.x) * _r * 0.2f;
        RotateDummyLocal(tVerAng);
    }

    private void RotateX(float x)
    {
        Vector3 _angle = _operat.eulerAngles;
        _angle.x = Mathf.Clamp(TransEuler(_angle.x) + TransEuler(x), limitDown, limitUp);
        RotateOperate(_angle);
    }

    private void RotateOperate(Vector3 angle, float t = 0.3f, Ease ease = Ease.OutCubic)
    {
        _operat.DORotateQuaternion(Quaternion.Euler(angle), t).SetEase(ease).SetRecyclable();
    }
    private void RotateDummyLocal(Vector3 angle, float t = 0.3f, Ease ease = Ease.OutCubic)
    {
        _dummy.DOLocalRotateQuaternion(Quaternion.Euler(angle), t).SetEase(ease).SetRecyclable();
    }

    private void RotateDummy(Vector3 angle, float t = 0.3f, Ease ease = Ease.OutCubic)
    {
        _dummy.DOLocalRotateQuaternion(Quaternion.Euler(angle), t).SetEase(ease).SetRecyclable();
    }


    public void TouchScale(Touch[] touches)
    {
        float dis = TwoTouchDistance(touches);
        // Example: spread grows 100 px from targetScale 2, giving 2.3. Results of 0.2 or less are
        // dropped without moving the baseline, and other results are clamped to 1..8.
        float tempScale = (dis - touchDis) * scaleRatio + targetScale.x;
        if (tempScale > 0.2f)
        {
            scale.x = tempScale;
            ClampV3(ref scale, scaleMin, scaleMax);
            targetScale = scale;
            touchDis = dis;
            StartCorScale(0.5f);
        }
    }

    private void StartCorScale(float speed = 0.5f)
    {
        if (sflag)
        {
            sflag = false;
            StopCor(scaleCor);
            scaleCor = StartCoroutine(CorScale(speed));
        }
    }

    private IEnumerator CorScale(float speed)
    {
        float time = 0;
        // Unity's Vector3 inequality uses an approximate comparison. Because time also grows
        // toward 1, Lerp eventually returns targetScale exactly, so the loop ends: after at most 2
        // s at speed 0.5 and 0.5 s at speed 2.
        while (transform.localScale != targetScale)
        {
            time += Time.deltaTime * speed;
            transform.localScale = Vector3.Lerp(transform.localScale, targetScale, time);
            modelCOM.UpdateMaskWeight();
            // Yielding any plain object resumes on the next frame.
            yield return 5;
        }
        sflag = true;
    }


    /// <summary>
    /// 钳制
    /// </summary>
    /// <param name="v3"></param>
    /// <param name="min"></param>
    /// <param name="max"></param>
    private void ClampV3(ref Vector3 v3, float min, float max)
    {
        // Clamps x to the range and writes it to all three axes, which keeps scaling uniform.
        v3.x = v3.y = v3.z = v3.x >= min && v3.x <= max ? v3.x : v3.x < min ? min : max;
    }

    /// <summary>
    /// 手指距离
    /// </summary>
    /// <returns></returns>
    private float TwoTouchDistance(Touch[] touches)
    {
       return Vector2.Distance(touches[0].position, touches[1].position);
    }

    /// <summary>
    /// 是否向反
    /// </summary>
    /// <param name="touches"></param>
    /// <returns></returns>
    private bool IsTouchScale(Touch[] touches)
    {
        // Opposed finger directions give a negative dot product.
        return Vector2.Dot(touches[0].deltaPosition.normalized, touches[1].deltaPosition.normalized) < 0;
    }

    /// <summary>
    /// 是否为移动
    /// </summary>
    /// <param name="touches"></param>
    /// <returns></returns>
    private bool IsTouchMove(Touch[] touches)
    {
        return Vector2.Dot(touches[0].deltaPosition.normalized, touches[1].deltaPosition.normalized) > 0;
    }

    /// <summary>
    /// 是否为旋转
    /// </summary>
    /// <param name="touches"></param>
    /// <returns></returns>
    private bool IsTouchRotate(Touch[] touches)
    {
        var delta = (touches[0].deltaPosition * 0.1f).magnitude;
        return delta >= 0.65;
    }




    /// <summary>
    /// 射线探测体素
    /// </summary>
    /// <param name="pos"></param>
    public Voxel PointValid(Vector2 pos)
    {
        Voxel _vox = null;
        _ray = SceneRoot.Instance.CameraMgr.MainCamera.ScreenPointToRay(pos);
        // Only the first collider hit is checked, so an object without the Voxel tag in front
        // blocks the voxels behind it.
        if (Physics.Raycast(_ray, out _hit, 1000) && _hit.transform.tag == "Voxel")
        {
            _vox = _hit.transform.GetComponent<Voxel>();
        }
        return _vox;
    }

    public void CastTouch(Voxel vox, bool vibrate)
    {
        // Vibration and completion checks happen only when Paint reports success.
        if (modelCOM.Paint(vox))
        {
            Vibrate(vibrate);
            PaintCheck();
        }
    }

    private void BatRayCastPoint()
    {
        if (RaycastLock)
        {
            return;
        }
        Voxel vox = PointValid(Input.touches[0].position);
        if (vox != null && !IsRotate)
        {
            // Paints once the hold timer is full. Until then each qualifying frame only advances
            // the timer.
            if (batDelta >= batTime)
            {
                CastTouch(vox, vibrate);
                vibrate = false;
            }
            else
            {
                BatDeltaTime();
            }
        }
    }
    public void RayCastPoint(Vector2 pos, bool vibrate)
    {
        if (RaycastLock)
        {
            return;
        }
        Voxel vox = PointValid(pos);
        if (vox != null)
        {
            CastTouch(vox, vibrate);
        }
    }
    private void PaintCheck()
    {
        if (modelCOM.PaintComplete)
        {
            // Completing the model resets the view with animation and plays the UI effect before
            // the model's own post-paint checks run.
            LerpDefualt();
            SceneRoot.Instance.RoomUI.Effect.Play();
        }
        modelCOM.CheckValidPaint();
        modelCOM.PretendPaintedComplete();
    }
    private void Vibrate(bool state)
    {
        if (state)
        {
            UnityAPI.Vibrate(50);
        }
    }


    /// <summary>
    /// 记录变换情况
    /// </summary>
    private void RecordTransform()
    {
        // Syncs the gesture targets with the actual pose, so later pans, pinches and yaws
        // accumulate from it and not from stale values.
        targetScale = transform.localScale;
        tVerAng = _dummy.localEulerAngles;
        targetMove = _dummy.position;
    }

    /// <summary>
    /// 缓慢回复初始大小位置角度
    /// </summary>
    private void LerpDefualt()
    {
        // StopAllCoroutines ends both a running scale step and the preview swing before the
        // targets are reset.
        StopAllCor();
        targetScale = Vector3.one;
        tVerAng = targetMove = Vector3.zero;
        // Scale returns at speed 2, about 0.5 s, while move and rotation tweens take 0.3 s.
        StartCorScale(2);
        MoveDummy(targetMove);
        RotateOperate(Vector3.zero);
        RotateDummyLocal(tVerAng);
    }

    private void StartPreviewRotate()
    {
        OperatLock = true;
        _corRotate = StartCoroutine(AsyncRotate());
    }

    public void StopPreviewRotate()
    {
        // Clearing reviewState means a later StopRotateCall only arms it again. OperatLock is left
        // for callers to release.
        IsRotating = reviewState = false;
        if (_corRotate != null)
        {
            StopCoroutine(_corRotate);
            _corRotate = null;
        }
    }

    private IEnumerator AsyncRotate()
    {
        // From the start pose, t climbs 0.2 per second, so yaw reaches -90 in 5 s and returns in
        // another 5 s.
        yield return new WaitForSeconds(0.2f);
        IsRotating = true;
        Vector3 start = Vector3.zero;
        Vector3 target = new Vector3(0, -90, 0);
        int sign = 1; float t = 0;
        progress = 0;        
        do
        {
            t = Mathf.Clamp01(t + sign * Time.deltaTime * 0.2f);
            ShowProgress();
            _dummy.localEulerAngles = Vector3.Lerp(start, target, t);
            // After the return, sign stays -1 and t clamps at 0, so the model rests at the start
            // pose until reviewState is set.
            if (t >= 1)
                sign = -1;
            yield return 5;
        } while (!reviewState || t > 0);
        yield return new WaitForSeconds(0.1f);
        IsRotating = false;

        // This call finds reviewState already set, so it takes the teardown branch.
        StopRotateCall();
    }

    private void ShowProgress()
    {
        if (!VoxelModelCOM.IsProgress)
        {
            // 0.1 per second fills to 1 in 10 s, the length of one full swing out and back.
            progress += Time.deltaTime * 0.1f;
            SceneRoot.Instance.RoomUI.SetAnimProgress(progress);
        }
    }

    public void StopRotateCall()
    {
        // Two calls are needed: the first only arms reviewState so AsyncRotate can finish its
        // swing, and the second unlocks input and restores the UI.
        if (reviewState)
        {
            OperatLock = false;
            reviewState = false;
            IsRotating = false;
            SceneRoot.Instance.StopReviewShot();
            SceneRoot.Instance.RoomUI.ReviewBtnShow();
            SceneRoot.Instance.RoomUI.SetAnimProgress(0);
        }
        else
            reviewState = true;
    }




    private void StopCor(Coroutine cor)
    {
        if (cor != null)
        {
            StopCoroutine(cor);
        }
        cor = null;
    }

    //停止全部协程
    private void StopAllCor()
    {
        StopAllCoroutines();
        StopCor(scaleCor);
        // A CorScale stopped from outside never reaches its own sflag reset, so it is reset here
        // or StartCorScale would never run again.
        sflag = true;
    }

    /// <summary>
    /// 重置
    /// </summary>
    /// <param name="anim">是否动画</param>
    public void SetDefaultTrans(bool anim = true)
    {
        if (anim)
        {
            LerpDefualt();
        }
        else
        {
            DefaultTransform();
        }
        modelCOM.UpdateMaskWeight();
    }

    private void DefaultTransform()
    {
        StopAllCor();
        reviewState = false;
        // Sets the pose instantly, then copies it into the gesture targets through
        // RecordTransform.
        _dummy.localPosition = Vector3.zero;
        _dummy.localEulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;
        _operat.eulerAngles = Vector3.zero;
        RecordTransform();
    }
    private void ReviewTrans()
    {
        DefaultTransform();
        modelCOM.UpdateMaskWeight();
    }
    public void StartReview(ReviewType rt)
    {
        IsVideo = rt == ReviewType.Video;
        // Every review type blocks painting. Picture mode still allows free rotation and zoom.
        RaycastLock = true;
        if (rt != ReviewType.Picture)
        {
            OperatLock = true;
            // Video and other non-picture modes reset the pose instantly and start the swing. With
            // IsVideo set, Update ignores touches until the swing ends.
            ReviewTrans();
            _corRotate = StartCoroutine(AsyncRotate());
        }
        else
        {
            OperatLock = false;
            StopPreviewRotate();
        }

    }

    public void StopReview()
    {
        OperatLock = RaycastLock = false;
        StopPreviewRotate();
        // Review ends at the default pose with gesture targets synced.
        ReviewTrans();
    }

    public void Init()
    {
        touchDis = 0;
        RaycastLock = OperatLock = false;
        DefaultTransform();
    }

    public void Peer2Voxel(Voxel vox)
    {
        vox.SetDebug();
        var startDir = ((vox.transform.position) - _operat.position);
        var targetDir = SceneRoot.Instance.CameraMgr.MainCamera.transform.position - (_operat.position);
        // Rotation that carries the pivot-to-voxel direction onto the pivot-to-camera direction.
        // Its pitch goes through RotateX, which maps and clamps it, and its yaw is added to the
        // dummy's target, so the voxel turns toward the camera within the pitch limits.
        var angle = Quaternion.FromToRotation(startDir, targetDir).eulerAngles;
        RotateX(angle.x);
        tVerAng.y += angle.y;
        RotateDummyLocal(tVerAng);
    }


}
