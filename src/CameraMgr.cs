/*
 * Holds the main camera and places it on the -z side of a point, facing +z, far enough back to fit
 * the whole model.
 */
using UnityEngine;

/// <summary>
/// 相机管理: 按模型中心摆放主相机
/// </summary>
public class CameraMgr
{
    public Camera MainCamera { get; private set; }

    public CameraMgr(Camera camera)
    {
        MainCamera = camera;
    }

    /// <summary>
    /// 相机正对虚拟点; 中心向量的长度是模型半对角线, 按竖直视角和屏幕宽高比取距离使整个模型可见
    /// </summary>
    public void SetCameraPos(Vector3 center, Vector3 dummyPos)
    {
        float radius = Mathf.Max(center.magnitude, 1f);
        float aspect = Mathf.Min((float)Screen.width / Screen.height, 1f);
        // Worked example: with a 60° field of view, a 720x1280 screen (aspect 0.5625) and radius
        // 10, dis = 10 / (0.577 × 0.5625) + 10 ≈ 40.8. Radius is at least 1, and aspect is capped
        // at 1 so wide screens fit by height.
        float dis = radius / (Mathf.Tan(MainCamera.fieldOfView * 0.5f * Mathf.Deg2Rad) * aspect) + radius;
        MainCamera.transform.rotation = Quaternion.identity;
        MainCamera.transform.position = dummyPos - Vector3.forward * dis;
    }
}
