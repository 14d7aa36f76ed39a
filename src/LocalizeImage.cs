/*
 * Sets this Image's sprite from Resources/textures/<key>_<language>, using the English variant
 * when that sprite is missing; call UpdateLocale again after the language changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LocalizeImage : MonoBehaviour
{
    public string key;
    Image image;

    void Start()
    {

        image = GetComponent<Image>();

        UpdateLocale();
    }

    public void UpdateLocale()
    {
        image.sprite = Resources.Load<Sprite>(@"textures/" + key + "_" + LocalDictionary.CurrentLanguage);
        if (image.sprite == null)
        {
            image.sprite = Resources.Load<Sprite>(@"textures/" + key + "_" + SystemLanguage.English.ToString());
        }
    }
}
