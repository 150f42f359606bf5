/*
 * A first-launch consent screen that hides itself once FirstStart is non-zero in PlayerPrefs.
 * FirstStartGame stores 1 and closes only when the hasRead toggle is on, and otherwise shows a
 * toast; yhxy and yszc call Api.UserAgreement and Api.PrivacyPolicy.
 */
using UnityEngine;
using UnityEngine.UI;
using VELMENEX.APP;
public class FirstStart : MonoBehaviour
{
    public Toggle hasRead;
    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("FirstStart", 0) != 0) {
            gameObject.SetActive(false);
            return; }
        
    }
    public void FirstStartGame() {
        if (hasRead.isOn)
        {
            gameObject.SetActive(false);
            PlayerPrefs.SetInt("FirstStart",1);
        }
        else
        {
            TJApp.ShowToast("需要先同意用户协议和隐私政策");
        }
        
    }
    public void yhxy() {
        Api.UserAgreement();
    }
    public void yszc() {
        Api.PrivacyPolicy();
    }
}
