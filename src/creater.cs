using UnityEngine;

/// <summary>
/// Only holds references; Start and Update do nothing.
/// </summary>
public class creater : MonoBehaviour
{
    public GameObject img;
    public GameObject target;
    public Texture2D targetImage;
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
