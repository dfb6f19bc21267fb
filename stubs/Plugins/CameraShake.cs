// Stand-in for the Thinksquirrel CShake plug-in (Thinksquirrel.CShake.CameraShake): Shake() shakes
// the main camera for a moment and puts it back.
using System.Collections;
using UnityEngine;

namespace Thinksquirrel.CShake
{
    public class CameraShake : MonoBehaviour
    {
        public float shakeAmount = 0.2f;
        public float shakeTime = 0.3f;
        private Vector3 offset;

        public void Shake()
        {
            StopAllCoroutines();
            StartCoroutine(ShakeCamera());
        }

        private IEnumerator ShakeCamera()
        {
            Transform cam = Camera.main.transform;
            for (float elapsed = 0f; elapsed < shakeTime; elapsed += Time.deltaTime)
            {
                Vector3 next = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * shakeAmount * (1f - elapsed / shakeTime);
                cam.position += next - offset;
                offset = next;
                yield return null;
            }
            cam.position -= offset;
            offset = Vector3.zero;
        }
    }
}
