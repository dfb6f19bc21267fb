/*
 * Spins the object at speed degrees per second and eases the left and right children toward local
 * x = 50 and x = -50. Each frame Lerp covers a deltaTime fraction of the remaining gap, about 1/60
 * at 60 fps, so they approach without landing exactly.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICharEnterAnim : MonoBehaviour
{
    [SerializeField]
    private float speed;

    [SerializeField]
    private GameObject left;
    [SerializeField]
    private GameObject right;

    [SerializeField]
    private Image leftImg;
    [SerializeField]
    private Image RightImg;

    private bool animStarted;

    private void Start() {
        animStarted = true;
    }

    private void Update() {
        transform.Rotate(0, 0, speed * Time.deltaTime, Space.Self);

        if (animStarted) {
            left.transform.localPosition = Vector3.Lerp(left.transform.localPosition, new Vector3(50, 0, 0), Time.deltaTime);
            right.transform.localPosition = Vector3.Lerp(right.transform.localPosition, new Vector3(-50, 0, 0), Time.deltaTime);
        }
    }
}
