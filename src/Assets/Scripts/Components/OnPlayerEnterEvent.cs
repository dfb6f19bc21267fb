/*
 * Holds an inspector-assigned GameObject reference and has no behavior of its own.
 */
using UnityEngine;

public class OnPlayerEnterEvent : MonoBehaviour
{
    public GameObject objectToInstantiate;
}
