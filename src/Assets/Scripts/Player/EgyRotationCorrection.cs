/*
 * Every frame forces this transform's world rotation back to identity, undoing parent rotation.
 */
using UnityEngine;

public class EgyRotationCorrection : MonoBehaviour {
    void Update() {
        this.transform.rotation = Quaternion.identity;
    }
}
