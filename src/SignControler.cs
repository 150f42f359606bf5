/*
 * Sets up the sign-in list. Awake gives each child of Content, which must carry a
 * SignItemClickControler, its zero-based index and its one-based day title, and OnDisable updates
 * the entry button through Sign.mInstance.
 */
using UnityEngine;
using UnityEngine.UI;
public class SignControler : MonoBehaviour
{

    public Transform Content;

    void Awake()
    {

        Debug.Log("SignControler Awake");
        for (int i = 0; i < Content.childCount; i++)
        {
            Content.GetChild(i).GetComponent<SignItemClickControler>().SignItemIndex = i;
            Content.GetChild(i).GetComponent<SignItemClickControler>().SetSignItemName(i+1);
        }
    }


    private void OnDisable()
    {
        Debug.Log("SignControler OnDisable");
        if (SignTimeControler.CanSign())
        {
            Sign.mInstance.SignBtnShow();
        }
        else
        {
            Sign.mInstance.SignBtnHide();
        }
    }

    private void Start()
    {
    }


    private void Update()
    {

    }


}
