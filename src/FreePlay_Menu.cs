/*
 * Hides each paid-content lock whose product IAPManager reports as bought, once at Start, and
 * drives the shared dialog under Canvas: setting its text and its single button's label and
 * action, then hiding it. started records that Start has run.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FreePlay_Menu : MonoBehaviour
{
    public bool started;

    //замки платного контента, каждый назван id продукта
    public GameObject[] locks;

    void Start()
    {
        started = true;
        check_lock();
    }

    public void check_lock()
    {
        for (int i = 0; i < locks.Length; i++)
        {
            locks[i].SetActive(!IAPManager.IAPM.CheckIsInPurchases(locks[i].name));
        }
    }

    //окно с текстом и одной кнопкой
    public void dialog_window_Single_Button(string text, string buttonText, UnityAction action)
    {
        Transform dialog = GameObject.Find("Canvas").transform.Find("Panel_Dialog");
        dialog.gameObject.SetActive(true);

        dialog.Find("Text").GetComponent<Text>().text = text;
        Button button = dialog.Find("Button").GetComponent<Button>();
        button.GetComponentInChildren<Text>().text = buttonText;
        // Clearing first keeps an earlier action from firing along with the new one when the
        // dialog is reused.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(action);
    }

    public void dialog_okay_pressed()
    {
        GameObject.Find("Canvas").transform.Find("Panel_Dialog").gameObject.SetActive(false);
    }
}
