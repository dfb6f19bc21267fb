/// <summary>
/// Serializable 2D rigidbody values; breakDistanceSqrt's default 9 is breakDistance 3 squared.
/// </summary>
[System.Serializable]
public class RigidBody2DSettings {

    public float linearDrag;
    
    public float mass = 1f;
    
    public float angularDrag = 0.05f;
    
    public float grav = 1f;
    
    public float breakDistance = 3f;

    public float breakDistanceSqrt = 9f;
}
