/*
 * While the left mouse button is held, casts a 2D ray each frame along the cursor's world-space
 * movement since the previous frame and passes the first collider hit to Chain.CutMe, drawing that
 * segment with the object's LineRenderer.
 */
using UnityEngine;

public class CutMouse : MonoBehaviour
{
    bool cutOn;
    Vector3 oldMouse, currentMouse;
    LineRenderer line;

	void Start()
    {
        line = GetComponent<LineRenderer>();
    }

	void Update ()
    {
        if(Input.GetMouseButtonDown(0))
        {
            cutOn = true;
            oldMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        if(Input.GetMouseButtonUp(0))
        {
            cutOn = false;
        }

        if(cutOn)
        {
            currentMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            Ray2D ray = new Ray2D(oldMouse, currentMouse - oldMouse);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, (currentMouse - oldMouse).magnitude);
            if(hit.collider != null)
            {
                Chain.CutMe(hit.collider.gameObject);
            }
        }

        line.SetPosition(0, currentMouse);
        line.SetPosition(1, oldMouse);

        // Each end point becomes the next frame's start, chaining the segments.
        oldMouse = currentMouse;
	}
}
