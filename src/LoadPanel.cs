/*
 * Shows the save files as rows in the load panel's scroll list. The row already in the scene is
 * both the template and the first row. GenerateFileSlots fills rows from DataPersistenceManager in
 * newest-first order, clones the template when more rows are needed and hides any left over. Each
 * row's load and delete buttons pass their row index into fileList.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class LoadPanel : MonoBehaviour
{
    string[] fileList;
    string[] timeList;

    List<GameObject> save_slots;

    AudioManagerMenu audiomanager;


    void Start()
    {
        
        audiomanager = GameObject.Find("AudioManager").GetComponent<AudioManagerMenu>();
        save_slots = new List<GameObject>();

        // Children 0 to 3 of a row are expected to be the time text, the name text, the load
        // button and the delete button.
        save_slots.Add(GameObject.Find("Canvas").transform.Find("Panel_Load").transform.Find("Scroll Parent").transform.Find("Scroll View").transform.Find("Viewport").transform.Find("Content").transform.Find("File").gameObject);

        save_slots[0].transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => Load(0));
        save_slots[0].transform.GetChild(2).GetComponent<Button>().GetComponentInChildren<Text>().text = LocalDictionary.dictionary["load"].ToUpper();
        save_slots[0].transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() => DeleteFile(0));
        save_slots[0].transform.GetChild(3).GetComponent<Button>().GetComponentInChildren<Text>().text = LocalDictionary.dictionary["delete"];

        GenerateFileSlots();
    }

    private void OnEnable()
    {
        // On the first enable, OnEnable runs before Start while audiomanager is still unset, so
        // this skips that call and leaves the first fill to Start.
        if (!audiomanager)
        {
            return;
        }

        GenerateFileSlots();
    }
    public void GenerateFileSlots()
    {
        fileList = DataPersistenceManager.DPM.GetSavesList(out timeList);

        for (int i = 0; i < fileList.Length; i++)
        {
            if (i >= save_slots.Count)
            {
                // t is a fresh copy for each clone, because capturing i would give every listener
                // the loop variable's final value. Listeners added with AddListener are not copied
                // by Instantiate, so each clone gets its own; its button captions come from the
                // template, which Start already set.
                int t = i; save_slots.Add(Instantiate(save_slots[0]));
                save_slots[i].transform.SetParent(save_slots[0].transform.parent);
                save_slots[i].transform.position = save_slots[0].transform.position;
                save_slots[i].transform.localScale = save_slots[0].transform.localScale;

                save_slots[i].transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => Load(t));
                save_slots[i].transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() => DeleteFile(t));
            }

            save_slots[i].transform.GetChild(0).GetComponent<Text>().text = timeList[i];
            save_slots[i].transform.GetChild(1).GetComponent<Text>().text = fileList[i];
            save_slots[i].SetActive(true);
        }
        // Rows beyond the file count stay in the list but are hidden, ready to be reused.
        for (int i = fileList.Length; i < save_slots.Count; i++)
        {
            save_slots[i].SetActive(false);
        }
    }



    //кнопка загрузки сохранения
    void Load(int index)
    {
        audiomanager.Play_UI_Sound(audiomanager.click);

        DataPersistenceManager.DPM.LoadInit(fileList[index]);
    }

    void DeleteFile(int index)
    {
        audiomanager.Play_UI_Sound(audiomanager.click);

        if (fileList.Length == 0)
        {
            return;
        }

        DataPersistenceManager.DPM.AskFileDeletion(index);
    }

}
