// The start: plays the host. Loads the main menu, runs frames and reads commands, one a line:
// show, click N, wait S, focus.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Hooked before the first load because Load raises sceneLoaded inside LoadScene, so main_menu's
// objects already exist when it returns.
SceneManager.sceneLoaded += Scenes.Build;
SceneManager.LoadScene("main_menu");
Engine.Frame();

// click N indexes this array as filled by the latest show, so N must be a number that show
// printed.
GameObject[] shown = new GameObject[0];
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ');
    if (words[0] == "show")
    {
        shown = GameObject.FindObjectsOfType<GameObject>();
        // Prints lines such as 2 Canvas/Image: sprite none, giving the index, the path from the
        // root and any value.
        for (int i = 0; i < shown.Length; i++) Console.WriteLine(i + " " + Path(shown[i].transform) + Value(shown[i]));
    }
    else if (words[0] == "click") shown[int.Parse(words[1])].GetComponent<Button>()?.onClick.Invoke();
    else if (words[0] == "wait") Engine.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
    else if (words[0] == "focus") Engine.Focus(true);
    else continue;
    // Reached by every known command, wait included, so each is followed by one extra frame.
    Engine.Frame();
}

static string Path(Transform t) => t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;

// Only the first match in the order Text, Slider, Image, Renderer is shown.
static string Value(GameObject g)
{
    if (g.GetComponent<Text>() is Text text) return ": \"" + text.text + "\"";
    if (g.GetComponent<Slider>() is Slider slider) return ": " + slider.value.ToString(CultureInfo.InvariantCulture);
    if (g.GetComponent<Image>() is Image image) return ": sprite " + (image.sprite ? image.sprite.name : "none");
    if (g.GetComponent<Renderer>() is Renderer renderer)
    {
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        renderer.GetPropertyBlock(block);
        return ": " + block.GetColor(Shader.PropertyToID("_Color"));
    }
    return "";
}
