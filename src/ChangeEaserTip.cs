using UnityEngine;
using UnityEngine.UI;

public class ChangeEaserTip : MonoBehaviour
{
    public Sprite[] EarseTips;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// i must index into EarseTips, or an IndexOutOfRangeException is thrown.
    /// </summary>
    public void ChangeEaserTipSprite(int i){
        transform.GetComponent<Image>().sprite = EarseTips[i];
    }
}
