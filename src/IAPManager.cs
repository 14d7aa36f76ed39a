/*
 * Holds a single RuStore payments instance that fetches the player's paid consumable purchases and
 * turns them into unlocks. Start checks whether RuStore is installed and then loads purchases.
 * Each successful load sets ad and pro flags from the purchase count, refreshes the menu lock or
 * the in-game train purchase, and copies product ids into PlayerPrefs, which CheckIsInPurchases
 * falls back on until a fetch succeeds. Purchases reload one second after a successful buy and
 * when the app regains focus on a store panel, and a request less than two seconds after the last
 * one is dropped. Errors are logged, and in the main menu they are also shown in a dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RuStore;
using RuStore.Assert;
using RuStore.PayClient;
using RuStore.PayClient.RuStorePaymentException;
using UnityEngine.Events;

public class IAPManager : MonoBehaviour
{
    public static IAPManager IAPM;

    private List<IPurchase> purchases;

    private bool started = false;

    public bool purchsesAvailable;
    private bool purchsesLoaded = false;

    /// <summary>
    /// One cached wait object, reused by every delayed load.
    /// </summary>
    WaitForSecondsRealtime secDelay = new WaitForSecondsRealtime(1);

    /// <summary>
    /// Starts far in the past so the first LoadPurchases call passes the two-second throttle.
    /// </summary>
    System.DateTime lastPurchasesLoadTime = new System.DateTime(2000, 01, 01);

    private bool isRuStoreInstalled = false;

    void Awake()
    {
        // The first instance stays; any later one destroys its own GameObject and returns before
        // taking the static slot.
        if (IAPM != null)
        {
            Destroy(gameObject);
            return;
        }
        IAPM = this;
    }

    void Start()
    {
        isRuStoreInstalled = RuStorePayClient.Instance.IsRuStoreInstalled();
        // OnApplicationFocus checks this flag, so no focus-driven load can start before the
        // install check above.
        started = true;
        LoadPurchases();
    }

    //для задержки запроса во время паузы
    IEnumerator LoadPurchasesDuringPause()
    {

        // WaitForSecondsRealtime ignores Time.timeScale, so this delay still ends while the game
        // is paused with a zero time scale, where Invoke would not fire.
        yield return secDelay;

        LoadPurchases();

    }

    void LoadPurchases()
    {
        

        // For example, a focus reload and a post-purchase reload that both come due one second
        // later leave only the first request.
        if ((System.DateTime.Now - lastPurchasesLoadTime).TotalSeconds < 2)
        {

            return;
        }

        // The time is stamped before the request is sent, so even a failed request blocks another
        // one for two seconds.
        lastPurchasesLoadTime = System.DateTime.Now;

        RuStorePayClient.Instance.GetPurchases(ProductType.CONSUMABLE_PRODUCT, ProductPurchaseStatus.PAID, error =>
        {
            // The cached list is kept but marked as not loaded, so CheckIsInPurchases answers from
            // PlayerPrefs.
            OnRuStorePaymentException(error);

            //если грузится первый раз, будет ошибка
            purchsesLoaded = false;
            return;
        },
            result =>
            {



                // The count thresholds below only ever set flags to true here; for example, 5
                // purchases turn off interstitials and banners but do not reach the pro threshold
                // of 10.
                purchases = result;
                if (purchases != null)
                {
                    if (purchases.Count > 0)
                    {
                        Advertisment.AD.nointerstitialadv = true;

                        if (purchases.Count > 3)
                        {
                            Advertisment.AD.nobanner = true;
                        }


                        if (purchases.Count > 9)
                        {
                            // Pro status is applied only when the web account is logged in;
                            // otherwise nothing is recorded for it here.
                            if (WebSyncManager.WSM.logedin)
                            {
                                WebSyncManager.WSM.SetToPro();
                            }
                        }

                        

                        // In the menu, the lock check runs only once the free-play menu has
                        // started; in other scenes, the in-game controls re-check the train
                        // purchase when they exist.
                        if (SceneManager.GetActiveScene().name == "main_menu")
                        {
                            if (GameObject.Find("Canvas").transform.Find("Panel_FreePlay_Menu").GetComponent<FreePlay_Menu>().started)
                            {
                                GameObject.Find("Canvas").transform.Find("Panel_FreePlay_Menu").GetComponent<FreePlay_Menu>().check_lock();
                            }
                        }
                        else
                        {
                            if(controls.CTRL!=null)
                            {
                                controls.CTRL.AddTrainByMoneySuccessWithCheck();
                            }
                        }
                        SaveToPrefsPurchases();
                    }
                }
                // This is set even when the result is null or empty, so from then on only the
                // fetched list counts and the PlayerPrefs fallback is off.
                purchsesLoaded = true;
                return;
            });
    }

    public bool CheckIsInPurchases(string name)
    {

        //Строчка ниже обрабатывает ошибку, если покупки не были корректно скачаны (обычно так бывает лишь при первом запуске)
        if (!purchsesLoaded && PlayerPrefs.HasKey(name))
        {
            return true;
        }

        // After a load, an id counts only if a ProductPurchase in the list carries it; items of
        // any other type are skipped.
        if (purchases != null)
        {
            

            for (int i = 0; i < purchases.Count; i++)
            {
                ProductPurchase purchase = purchases[i] as ProductPurchase;

                if (purchase != null)
                {
                   
                    if (purchase.productId.value == name)
                    {
                       
                        return true;
                    }
                }
            }
        }

        return false;
    }


    void SaveToPrefsPurchases()
    {

        if (purchases != null)
        {
            for (int i = 0; i < purchases.Count; i++)
            {
                ProductPurchase purchase = purchases[i] as ProductPurchase;

                if (purchase != null)
                {
                    // Existing keys are left as they are; the value 1 only marks that the product
                    // was bought.
                    if(!PlayerPrefs.HasKey(purchase.productId.value))
                    {
                        PlayerPrefs.SetInt(purchase.productId.value, 1);
                    }                    
                }
            }
            // PlayerPrefs.Save writes to disk at once, so the marks survive the app ending before
            // a normal quit.
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Joins product ids with single spaces, for example "a b c", and returns whether purchases
    /// have loaded; when they have not, the outputs stay at 0 and an empty string. The count is the
    /// list size, including items that are not ProductPurchase.
    /// </summary>
    bool GetPurchasesString(out int purchasesCount, out string purchasesString)
    {
        purchasesCount = 0;
        purchasesString = "";

        if (purchsesLoaded)
        {
            if (purchases != null)
            {
                if (purchases.Count > 0)
                {
                    purchasesCount = purchases.Count;

                    for (int i = 0; i < purchases.Count; i++)
                    {
                        ProductPurchase purchase = purchases[i] as ProductPurchase;

                        if (purchase != null)
                        {
                            if (purchasesString == "")
                            {
                                purchasesString = purchase.productId.value;
                            }
                            else
                            {
                                purchasesString += " " + purchase.productId.value;
                            }

                        }


                    }
                }

            }
        }
        return purchsesLoaded;
    }


    public void GetProducts(string[] productsId)
    {
        // Wraps each id string in a ProductId; the result callback ignores the returned products,
        // so only errors have any effect.
        var products = System.Array.ConvertAll(productsId, p => new ProductId(p));
        RuStorePayClient.Instance.GetProducts(products,
            error =>
            {
              OnRuStorePaymentException(error);
              return;
            },
            result =>
            {
                return;
            });
    }


    public void BuyProduct(string name)
    {
        // Only the product id is given; every other optional purchase field is left null.
        ProductPurchaseParams productPurchaseParams = new ProductPurchaseParams(
                productId: new ProductId(name),
                appUserEmail: null,
                appUserId: null,
                developerPayload: null,
                orderId: null,
                quantity: null
            );

        System.Action<RuStoreError> errorAction = error =>
        {
            OnRuStorePaymentException(error);

            return;
        };

        System.Action<ProductPurchaseResult> successAction = result =>
        {
            // Invoke finds the method by its name string, so this call depends on LoadPurchases
            // keeping that name; the one-second delay runs on scaled time.
            Invoke("LoadPurchases", 1f);


            if (SceneManager.GetActiveScene().name != "main_menu")
            { if (controls.CTRL != null)
                {
                    // In a game scene the train purchase is granted at once, without waiting for
                    // the reload.
                    controls.CTRL.AddTrainByMoneySuccess();
                }
            }

            return;
        };
        // ONE_STEP asks for a single-stage payment; the callbacks above run when the store
        // answers.
        RuStorePayClient.Instance.Purchase(productPurchaseParams, PreferredPurchaseType.ONE_STEP, errorAction, successAction);

    }

    private void OnRuStorePaymentException(RuStoreError error)
    {
        var message = "";

        // Network errors show their description, code and id; purchase errors show the sandbox
        // flag or the word null; any other error goes to OnError.
        if (error is RuStorePaymentNetworkException networkError)
        {
            message = string.Format(
                "{0}\ncode: {1}\nid: {2}",
                networkError.description,
                networkError.code,
                networkError.id
            );

            dialog_window(error.name, message);

            Debug.LogErrorFormat("{0} : {1}", error.name, message);


            return;
        }

        if (error is ProductPurchaseException purchaseError)
        {
            message = string.Format("Sandbox: {0}", purchaseError.sandbox?.ToString() ?? "null");

            dialog_window(error.name, message);

            Debug.LogErrorFormat("{0} : {1}", error.name, message);


            return;
        }

        OnError(error);

    }

    private void OnError(RuStoreError error)
    {
        dialog_window(error.name, error.description);

        Debug.LogErrorFormat("{0} : {1}", error.name, error.description);
    }


    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (started)
            {
                // In the menu, a reload runs only while the free-play panel is visible. In a game,
                // it runs only while the add-train panel is open, and through the realtime
                // coroutine so that a paused game still reloads.
                if (SceneManager.GetActiveScene().name == "main_menu")
                {
                    if(GameObject.Find("Canvas").transform.Find("Panel_FreePlay_Menu").gameObject.activeSelf)
                    {
                        Invoke("LoadPurchases", 1f);
                    }
                }
                else
                {
                    if (controls.CTRL != null)
                    {
                        if(controls.CTRL.AddTrainPanelActiveSelf())
                        { 
                            StartCoroutine(LoadPurchasesDuringPause());
                        }
                    }
                }
            }
        }
    }

    private void dialog_window(string title, string text)
    {
        // A cancelled purchase, or a device without RuStore, shows nothing; the callers still log
        // the error.
        if (title == "ProductPurchaseCancelled")
        {
            return;
        }
        if (!isRuStoreInstalled)
        {
            return;
        }

        // The dialog appears only in the main menu once the free-play menu has started; in other
        // scenes the error is only logged.
        if (SceneManager.GetActiveScene().name == "main_menu")
        {
            if (GameObject.Find("Canvas").transform.Find("Panel_FreePlay_Menu").GetComponent<FreePlay_Menu>().started)
            {
                GameObject.Find("Canvas").transform.Find("Panel_FreePlay_Menu").GetComponent<FreePlay_Menu>().dialog_window_Single_Button(title+" "+text, LocalDictionary.dictionary["okay"], GameObject.Find("Canvas").transform.Find("Panel_FreePlay_Menu").GetComponent<FreePlay_Menu>().dialog_okay_pressed);
            }
        }
        else
        {
            return;
        }
    }
}
