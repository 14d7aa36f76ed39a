// The host's part: builds the objects that the scenes would hold, when the engine stand-in loads a scene.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The names and nesting built here are what FreePlay_Menu, Program and the tests look up, so a
/// renamed or moved object breaks those lookups.
/// </summary>
public static class Scenes
{
    public static void Build(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "main_menu") MainMenu(); else Game();
    }

    static GameObject Add(string name, Transform parent)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent);
        return g;
    }

    static GameObject AddButton(string name, Transform parent)
    {
        GameObject b = Add(name, parent);
        b.AddComponent<Button>();
        // The label is a child named Text, where FreePlay_Menu finds it through
        // GetComponentInChildren<Text>.
        Add("Text", b.transform).AddComponent<Text>();
        return b;
    }

    static void Services()
    {
        new GameObject("IAPManager").AddComponent<IAPManager>();
        new GameObject("Advertisment").AddComponent<Advertisment>();
        new GameObject("WebSyncManager").AddComponent<WebSyncManager>();
    }

    static void MainMenu()
    {
        new GameObject("DataPersistenceManager").AddComponent<DataPersistenceManager>();
        Services();
        GameObject audio = new GameObject("AudioManager");
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioManagerMenu>().click = new AudioClip { name = "click" };

        Transform canvas = new GameObject("Canvas").transform;
        GameObject image = Add("Image", canvas);
        image.AddComponent<Image>();
        image.AddComponent<LocalizeImage>().key = "logo";

        GameObject freePlay = Add("Panel_FreePlay_Menu", canvas);
        // map_winter and map_night become lock objects that FreePlay_Menu hides once IAPManager
        // reports that name as bought.
        freePlay.AddComponent<FreePlay_Menu>().locks = new[] { Add("map_winter", freePlay.transform), Add("map_night", freePlay.transform) };

        GameObject dialog = Add("Panel_Dialog", canvas);
        Add("Text", dialog.transform).AddComponent<Text>();
        AddButton("Button", dialog.transform);
        // Hidden only after its children exist; being inactive, it cannot be found by
        // GameObject.Find, so FreePlay_Menu reaches it from Canvas with Transform.Find.
        dialog.SetActive(false);

        GameObject load = Add("Panel_Load", canvas);
        load.AddComponent<LoadPanel>();
        Transform file = load.transform;
        // Each pass nests the next name under the last, down to Content/File; each slot's children
        // 0 to 3 are then the time, the file name, load and delete.
        foreach (string name in new[] { "Scroll Parent", "Scroll View", "Viewport", "Content", "File" }) file = Add(name, file).transform;
        Add("Text (time)", file).AddComponent<Text>();
        Add("Text (file name)", file).AddComponent<Text>();
        AddButton("Button (load)", file);
        AddButton("Button (delete)", file);

        GameObject loading = Add("Panel_Loading", canvas);
        loading.AddComponent<LoadSceneWithProgress>();
        Add("Slider_Progress", loading.transform).AddComponent<Slider>();
        loading.SetActive(false);
    }

    // небольшой путь: 12 точек в четырёх блоках, занят третий блок
    static void Game()
    {
        PathAnalizer path = new GameObject("path").AddComponent<PathAnalizer>();
        // Points 0-2 are block 0, 3-5 block 1, 6-8 block 2 and 9-11 block 3, all on station path
        // 0.
        path.points_block = new[] { 0, 0, 0, 1, 1, 1, 2, 2, 2, 3, 3, 3 };
        path.points_path = new int[12];
        // With path 0 empty, checkoccupation is true only for points 6 to 8.
        path.blocks = new[] { 0, 0, 1, 0 };
        path.paths = new[] { 0 };

        new GameObject("train").AddComponent<MainTrain>();

        GameObject light = new GameObject("HUD_next_semaphore");
        light.AddComponent<Renderer>();
        HUD_next_semaphore hud = light.AddComponent<HUD_next_semaphore>();
        hud.color_red_on = new Color(1, 0, 0, 1);
        hud.color_yellow_on = new Color(1, 1, 0, 1);
        hud.color_green_on = new Color(0, 1, 0, 1);

        GameObject controlsObject = new GameObject("controls");
        GameObject addTrainPanel = Add("Panel_AddTrain", controlsObject.transform);
        // Starts hidden, so AddTrainByMoneySuccessWithCheck adds nothing until the panel is shown.
        addTrainPanel.SetActive(false);
        controlsObject.AddComponent<controls>().add_train_panel = addTrainPanel;

        Services();
    }
}
