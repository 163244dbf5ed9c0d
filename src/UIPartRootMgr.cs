/*
 * Registers itself as the static Instance in Awake and, in Start, maps each child's name to its
 * UVAnim component. Duplicate child names keep the last child; unknown names, or lookups before
 * Start, return null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPartRootMgr : MonoBehaviour {

    public static UIPartRootMgr Instance = null;

    Dictionary<string, UVAnim> _effects = new Dictionary<string, UVAnim>();
    private void Awake() {
        Instance = this;
    }

    void Start() {
        GetEffect();
    }

    private void GetEffect() {
        for (int i = 0; i < transform.childCount; i++) {
            Transform t = transform.GetChild(i);
            _effects[t.name] = t.GetComponent<UVAnim>();
        }
    }

    public UVAnim GetUVAnimEffect(string name = "ModelCompleteEffect") {
        return _effects.ContainsKey(name) ? _effects[name] : null;
    }
}
