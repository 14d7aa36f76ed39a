/*
 * Loads a scene additively on top of the current one while a slider tracks progress; the coroutine
 * ends when the load is done and unloads nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;

public class LoadSceneWithProgress : MonoBehaviour
{

    public Slider slider;

    StreamReader reader;

    GameObject mainparent;

    public float progress;

    public void LoadScene(string scenename)
    {

        StartCoroutine(LoadSceneCoroutine(scenename));
    }


    IEnumerator LoadSceneCoroutine(string scenename)
    {      
                
        slider = GameObject.Find("Slider_Progress").GetComponent<Slider>();
        slider.value = 0;

        AsyncOperation operation = SceneManager.LoadSceneAsync(scenename, LoadSceneMode.Additive);


        while (!operation.isDone)
        {

            // Unity reports the loading stage as 0 to 0.9, so dividing by 0.9 maps it onto the
            // full slider: 0.45 shows as 0.5.
            slider.value = operation.progress / 0.9f;

            yield return null;
        }

    }

}
