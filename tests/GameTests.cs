/*
 * Checks the menu and game scenes that Scenes.Build creates by driving the engine by hand: each
 * scene test calls Load, steps Engine.Frame or Engine.Wait until the behaviour under test has run,
 * and asserts on objects found by name. Scenes, the store client, static instances and PlayerPrefs
 * are shared by the whole process, so tests run one at a time and each scene test begins with its
 * own Load. The dictionary and JsonHelper tests touch no scene.
 */
using System;
using System.IO;
using RuStore.PayClient;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Registered once in the static constructor, before any test loads a scene; adding it per test
    /// would run Build several times per load.
    /// </summary>
    static GameTests() { SceneManager.sceneLoaded += Scenes.Build; }

    // новая папка данных, магазин без покупок, сцена загружена; первый кадр запускает тест
    static void Load(string scene, params string[] saves)
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(Path.Combine(dir, "saves"));
        for (int i = 0; i < saves.Length; i++)
        {
            string file = Path.Combine(dir, "saves", saves[i] + ".json");
            // Save i holds block_point_to_check i + 3, so with old and new, old holds 3 and new 4.
            File.WriteAllText(file, "{\"scene\":\"level_1\",\"mainTrain\":{\"block_point_to_check\":" + (i + 3) + ",\"block_point_to_check_increment\":1}}");
            // Each later save is written one day after the one before, so the last name given is
            // the newest.
            File.SetLastWriteTime(file, new DateTime(2026, 1, 1).AddDays(i));
        }
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        RuStorePayClient.Instance.installed = RuStorePayClient.Instance.paid = false;
        RuStorePayClient.Instance.purchases.Clear();
        // A Single load first destroys every object left by the previous test.
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// GameObject.Find sees Content only while Panel_Load and its chain of parents are active.
    /// </summary>
    static Transform Slots => GameObject.Find("Content").transform;
    static string SlotText(int slot, int child) => Slots.GetChild(slot).GetChild(child).GetComponent<Text>().text;
    static void Click(Transform t) => t.GetComponent<Button>().onClick.Invoke();

    static void Bought(string id) => RuStorePayClient.Instance.purchases.Add(new ProductPurchase { productId = new ProductId(id) });

    static Color Light(HUD_next_semaphore hud)
    {
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        hud.GetComponent<Renderer>().GetPropertyBlock(block);
        return block.GetColor(Shader.PropertyToID("_Color"));
    }

    [Fact]
    public void DictionaryFallsBackToEnglish()
    {
        LocalDictionary.CurrentLanguage = SystemLanguage.Russian.ToString();
        Assert.Equal("English", LocalDictionary.CurrentLanguage);
        Assert.Equal("Load", LocalDictionary.dictionary["load"]);
    }

    [Fact]
    public void LocalizeImageShowsEnglishSprite()
    {
        Load("main_menu");
        Engine.Frame();
        // Resources.Load names a sprite after its path, and returns one only if
        // Resources/textures/logo_English.png exists beside the program.
        Assert.Equal("textures/logo_English", GameObject.Find("Image").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void JsonHelperRoundTripsData()
    {
        string json = JsonHelper.ToJson(new[] { new CarData { car_id = 5, pos = new Vector3(1, 2, 3) } });
        CarData car = JsonHelper.FromJson<CarData>(json)[0];
        Assert.Equal(5, car.car_id);
        Assert.Equal(new Vector3(1, 2, 3), car.pos);
    }

    [Fact]
    public void LoadPanelListsSavesNewestFirst()
    {
        Load("main_menu", "old", "new");
        Engine.Frame();
        Assert.Equal("new", SlotText(0, 1));
        Assert.Equal("2026-01-02 00:00:00", SlotText(0, 0));
        Assert.Equal("old", SlotText(1, 1));
    }

    [Fact]
    public void LoadingASaveReachesMainTrain()
    {
        Load("main_menu", "old", "new");
        Engine.Frame();
        Click(Slots.GetChild(1).GetChild(2));
        // Scene loads advance one Step per frame, 0.3, 0.6, 0.9, then load on the fourth, well
        // within 0.2 s of frames about 10 ms apart.
        Engine.Wait(0.2f);
        Assert.Equal(1, GameObject.Find("Slider_Progress").GetComponent<Slider>().value);
        Assert.Equal(3, GameObject.Find("train").GetComponent<MainTrain>().block_point_to_check);
    }

    [Fact]
    public void DeletingThroughTheDialogRemovesFileAndSlot()
    {
        Load("main_menu", "old", "new");
        Engine.Frame();
        Click(Slots.GetChild(1).GetChild(3));
        Assert.Equal("Delete old?", GameObject.Find("Panel_Dialog").transform.Find("Text").GetComponent<Text>().text);
        Click(GameObject.Find("Panel_Dialog").transform.Find("Button"));
        // Null because GameObject.Find skips inactive objects.
        Assert.Null(GameObject.Find("Panel_Dialog"));
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "saves", "old.json")));
        Assert.False(Slots.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void SignalLightShowsOccupationAhead()
    {
        Load("level_1");
        Engine.Frame();
        MainTrain train = GameObject.Find("train").GetComponent<MainTrain>();
        HUD_next_semaphore hud = GameObject.Find("HUD_next_semaphore").GetComponent<HUD_next_semaphore>();
        // Counting up, the next two block points are 6 and 9 for point 4 (6 occupied), 9 and 11
        // for point 7 (both free), and 3 and 6 for point 1 (only the second occupied).
        foreach ((int point, Color color) in new[] { (4, hud.color_red_on), (7, hud.color_green_on), (1, hud.color_yellow_on) })
        {
            train.block_point_to_check = point;
            Engine.Frame();
            Assert.Equal(color, Light(hud));
        }
    }

    [Fact]
    public void FindsNextTwoBlockPoints()
    {
        Load("level_1");
        PathAnalizer path = GameObject.Find("path").GetComponent<PathAnalizer>();
        path.find_next_2_block_point(1, 1, out int point1, out int point2);
        // From 1, points 2 and 3 are checked and 3 starts block 1; from 3, point 6 starts block 2.
        Assert.Equal((3, 6), (point1, point2));
        path.find_next_2_block_point(7, -1, out point1, out point2);
        // Counting down from 7, point 5 leaves block 2, then point 2 leaves block 1.
        Assert.Equal((5, 2), (point1, point2));
        path.find_next_2_block_point(7, 1, out point1, out point2);
        // From 9 no later point leaves block 3, so the search stops at the last point, 11.
        Assert.Equal((9, 11), (point1, point2));
    }

    [Fact]
    public void PurchasesTurnOnPerksByCount()
    {
        // Rows give purchase count, sign-in and the expected no-interstitial, no-banner and pro
        // flags: 1 to 3 purchases give the first, 4 to 9 the first two, and pro needs 10 and a
        // sign-in.
        foreach ((int count, bool signedIn, bool[] perks) in new[] {
            (1, true, new[] { true, false, false }), (3, true, new[] { true, false, false }), (4, true, new[] { true, true, false }),
            (9, true, new[] { true, true, false }), (10, false, new[] { true, true, false }), (10, true, new[] { true, true, true }) })
        {
            Load("main_menu");
            for (int i = 0; i < count; i++) Bought("perk" + i);
            WebSyncManager.WSM.logedin = signedIn;
            Engine.Frame();
            Assert.Equal(perks, new[] { Advertisment.AD.nointerstitialadv, Advertisment.AD.nobanner, WebSyncManager.WSM.pro });
        }
    }

    [Fact]
    public void PurchasesComeFromPrefsUntilTheStoreAnswers()
    {
        Load("main_menu");
        PlayerPrefs.SetInt("map_night", 1);
        Bought("map_winter");
        Assert.True(IAPManager.IAPM.CheckIsInPurchases("map_night"));
        Engine.Frame();
        Assert.True(IAPManager.IAPM.CheckIsInPurchases("map_winter"));
        Assert.False(IAPManager.IAPM.CheckIsInPurchases("map_night"));
        Assert.False(GameObject.Find("Panel_FreePlay_Menu").transform.Find("map_winter").gameObject.activeSelf);
        Assert.True(GameObject.Find("map_night").activeSelf);
    }

    [Fact]
    public void UnpaidPurchaseAddsNoTrainAndShowsNoDialog()
    {
        Load("main_menu");
        // Installed but unpaid, so Purchase answers onFailure with ProductPurchaseCancelled.
        RuStorePayClient.Instance.installed = true;
        Engine.Frame();
        IAPManager.IAPM.BuyProduct("train_pack");
        Assert.Null(GameObject.Find("Panel_Dialog"));
        Load("level_1");
        Engine.Frame();
        controls.CTRL.add_train_panel.SetActive(true);
        IAPManager.IAPM.BuyProduct("train_pack");
        Assert.Equal(0, controls.CTRL.trains_added);
    }

    [Fact]
    public void PaidPurchaseAddsOneTrainOnce()
    {
        Load("level_1");
        RuStorePayClient.Instance.paid = true;
        Engine.Frame();
        controls.CTRL.add_train_panel.SetActive(true);
        Engine.Wait(1.1f); // LoadPurchases держит 2 секунды между загрузками
        IAPManager.IAPM.BuyProduct("train_pack");
        Engine.Wait(1.2f);
        Assert.Equal(1, controls.CTRL.trains_added);
        Assert.True(IAPManager.IAPM.CheckIsInPurchases("train_pack"));
    }
}
