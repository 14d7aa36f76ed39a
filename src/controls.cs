using UnityEngine;

public class controls : MonoBehaviour
{
    public static controls CTRL;

    //панель добавления поезда за покупку
    public GameObject add_train_panel;

    //сколько поездов добавлено за покупки
    public int trains_added;

    void Awake()
    {
        CTRL = this;
    }

    public bool AddTrainPanelActiveSelf()
    {
        return add_train_panel.activeSelf;
    }

    public void AddTrainByMoneySuccess()
    {
        trains_added++;
        add_train_panel.SetActive(false);
    }

    //после перезагрузки покупок добавляем поезд, только если панель ещё открыта
    public void AddTrainByMoneySuccessWithCheck()
    {
        if (add_train_panel.activeSelf)
        {
            AddTrainByMoneySuccess();
        }
    }
}
