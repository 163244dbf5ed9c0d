/*
 * Shows a voxel count in a child Text; Instance is set in Awake, so it refers to the most recent
 * instance to wake.
 */
using UnityEngine.UI;
using UnityEngine;

public class GalvelioDebug : MonoBehaviour
{

    public static GalvelioDebug Instance;

    Text _voxelCountText;

    void Awake()
    {
        Instance = this;
    }

    public void SetVoxelCount(int count)
    {
        if (_voxelCountText == null)
            _voxelCountText = transform.Find("VoxelCountText").GetComponent<Text>();

        // The child Text is looked up on the first call and reused after that.
        _voxelCountText.text = "Voxels : " + count;
    }
}
