using UnityEngine;

// A button in a layer: the ball entering it presses it once, switching its objects on or off.
public class LevelButton : MonoBehaviour
{
    public GameObject[] objectsToToggle;
    [SerializeField]
    private Animation anim;

    private bool pressed;

    public void OnBallEnter()
    {
        if (pressed)
        {
            return;
        }

        pressed = true;

        if (anim != null)
        {
            anim.Play();
        }

        foreach (GameObject _object in objectsToToggle)
        {
            _object.SetActive(!_object.activeSelf);
        }
    }
}
