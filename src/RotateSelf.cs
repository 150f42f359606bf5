using UnityEngine;

public class RotateSelf : MonoBehaviour
{
    public float speed = 2;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Rotates speed degrees about z per physics step, e.g. 2° at 50 Hz is 100°/s.
    /// </summary>
    void FixedUpdate()
    {
        transform.Rotate(Vector3.forward * speed);
    }
}
