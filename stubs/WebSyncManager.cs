// Stand-in of the account sync and sign-in service (not rebuilt): nobody is signed in here.
using UnityEngine;

public class WebSyncManager : MonoBehaviour
{
    public static WebSyncManager WSM;

    public bool logedin;
    public bool pro;

    void Awake()
    {
        WSM = this;
    }

    public void SetToPro()
    {
        pro = true;
    }
}
