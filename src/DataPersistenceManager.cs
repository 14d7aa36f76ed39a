/*
 * Keeps a static handle to itself, sets the UI language from the system language on start, and
 * manages save files named <name>.json in a saves folder under Application.persistentDataPath.
 * GetSavesList lists them newest first and caches the names in savesList. LoadInit parses one with
 * Json.NET into gameData and has the loading panel open the scene it names. AskFileDeletion
 * confirms through the free-play menu dialog, deletes the file, then has the load panel rebuild
 * its slots, which lists the folder again; because deletion indexes savesList, GetSavesList must
 * run first. The classes after it are serializable containers for train, car, message, target,
 * hazard and configuration state.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine.UI;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;
 

public class DataPersistenceManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance whose Awake ran last; other scripts reach the save functions
    /// through it, so they must not use it before this Awake has run.
    /// </summary>
    public static DataPersistenceManager DPM;

    //загруженное сохранение
    public GameData gameData;

    /// <summary>
    /// Full path of the saves folder, fixed once in Awake.
    /// </summary>
    string savesPath;
    /// <summary>
    /// Names from the last GetSavesList call, in the same newest-first order as the rows the load
    /// panel shows, so a row index maps straight to a name here.
    /// </summary>
    string[] savesList;

    void Awake()
    {
        DPM = this;

        // Setting CurrentLanguage rebuilds LocalDictionary.dictionary, so this must come before
        // any lookup such as the delete text used below; a language with no dictionary resource
        // falls back to English.
        LocalDictionary.CurrentLanguage = Application.systemLanguage.ToString();

        savesPath = Path.Combine(Application.persistentDataPath, "saves");
        // CreateDirectory does nothing when the folder already exists, so the later GetFiles call
        // never meets a missing folder.
        Directory.CreateDirectory(savesPath);
    }

    //имена сохранений, новые первыми, и время их записи
    public string[] GetSavesList(out string[] timeList)
    {
        // Only files ending in .json are listed; anything else in the folder is ignored.
        FileInfo[] files = new DirectoryInfo(savesPath).GetFiles("*.json");
        // Comparing b to a sorts by write time in descending order: a file written at 12:00 comes
        // before one written at 10:00.
        Array.Sort(files, (a, b) => b.LastWriteTime.CompareTo(a.LastWriteTime));

        // The extension is dropped, so slot1.json becomes slot1; LoadInit and the deletion
        // callback add .json back.
        savesList = Array.ConvertAll(files, f => Path.GetFileNameWithoutExtension(f.Name));
        // timeList runs parallel to the names: entry i is the write time of name i, shown with a
        // 24-hour clock.
        timeList = Array.ConvertAll(files, f => f.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
        return savesList;
    }

    public void LoadInit(string name)
    {
        // Reads and parses the whole file at once; a missing file or malformed JSON throws here,
        // before any UI changes.
        gameData = JsonConvert.DeserializeObject<GameData>(File.ReadAllText(Path.Combine(savesPath, name + ".json")));

        // transform.Find also finds inactive children, so the loading panel can stay hidden until
        // now; only the Canvas itself has to be active for GameObject.Find.
        GameObject panel = GameObject.Find("Canvas").transform.Find("Panel_Loading").gameObject;
        // The panel must be active before LoadScene is called, because that method starts a
        // coroutine and Unity does not start coroutines on an inactive object.
        panel.SetActive(true);
        panel.GetComponent<LoadSceneWithProgress>().LoadScene(gameData.scene);
    }

    //спрашиваем, удалять ли сохранение
    public void AskFileDeletion(int index)
    {
        // The name is read now and captured by the confirm callback, so the file chosen here is
        // the one deleted even if savesList is rebuilt before the player confirms.
        string name = savesList[index];
        FreePlay_Menu menu = GameObject.Find("Canvas").transform.Find("Panel_FreePlay_Menu").GetComponent<FreePlay_Menu>();

        // The dialog text is the localized delete word, the save name and a question mark, for
        // example "Delete slot1?"; its single button runs the callback below.
        menu.dialog_window_Single_Button(LocalDictionary.dictionary["delete"] + " " + name + "?", LocalDictionary.dictionary["delete"], () =>
        {
            // The callback deletes the file, closes the dialog, then rebuilds the load panel,
            // which calls GetSavesList again and so refreshes savesList for later indexes.
            File.Delete(Path.Combine(savesPath, name + ".json"));
            menu.dialog_okay_pressed();
            GameObject.Find("Canvas").transform.Find("Panel_Load").GetComponent<LoadPanel>().GenerateFileSlots();
        });
    }
}

/// <summary>
/// Root object of a save file, filled from JSON by LoadInit; at this level it stores only the scene
/// name and the main train state.
/// </summary>
[System.Serializable]
public class GameData {
    /// <summary>
    /// Passed to SceneManager.LoadSceneAsync by the loading panel, so it must name a scene the
    /// build can load.
    /// </summary>
    public string scene;

    public MainTrainData mainTrain;
}

//объекты, которые нужно сохранить в файл.

#region Вагоны, Направляющий Движения, Маршруты, Помехи
#region Вагоны

[System.Serializable]
public class FreeTrainData {
    /// <summary>
    /// Serializable state of a free-running train; it carries the same kinds of per-wagon arrays
    /// and lists as MainTrainData.
    /// </summary>
    public bool enabled;

    public int seed = -1;

    public int train_id;

    public int Real_wagon_count;

    public int disconnect_index;

    public int index_for_target;

    public bool reversed;

    public float after_collision_speed_multiplier;

    public bool headlight_status;
    public bool insidelight_status;

    public bool[] wagon_collided;

    public bool train_collided;
    public bool last_collided_with_main;

    public float speed;
    public int speed_sign;

    public int increment;

    public int station_side_cur;
    public int station_number_cur;
    public int station_path_number_cur;
    public int station_type_cur;

    public int cur;

    public int start_cur;
    public int start_increment;

    public Vector3 pos;

    public Vector3 pos_for_reverse;

    public int[] points_passed;
    public int[] points_passed_increment;


    public int points_passed_cur;

    public int next_block_point;

    public int lastblock;
    public int lastpoint;


    public bool station;


    public float[] first_axis_distance;

    public bool doors_status;

    public bool doors_moving;

    public float door_anim;

    public bool repair_train_running;
    public int repair_train_state;

    public bool hide_train_running;

    public bool repair_train_functionality_running;


    public bool freetrain_move_to_right_distance_running;

    public float freetrain_move_to_right_distance_anim;

    public bool brake_on_braker_running;

    public float brake_on_braker_anim;

    public float braker_speed_limit;

    /// <summary>
    /// Starts at 1 rather than the float default of 0 when the object is created without this
    /// value.
    /// </summary>
    public float G_force_mult = 1;

    public float start_speed = -10001f;

    public bool[] trainIsControlling;
    public bool[] trainIsBase;
    public int[] ft_train_id;

    public byte[] collision_type;


    public int texture_version = -1000;
    public int bornWagonCount = -1;



    /// <summary>
    /// These wagon arrays and lists have no initializers, so they stay null until something assigns
    /// them.
    /// </summary>
    public bool[] wagonGameObjectActive;
    public Vector3[] wagonRBPosition;
    public Quaternion[] wagonRBRotation;
    public Vector3[] wagonRBVelocity;
    public Vector3[] wagonRBAngularVelocity;

    public int[] wagon_id;
    public int[] wagon_train_id_current;

    public bool[] wagon_is_mt_train;

    public byte[] userType;
    public bool[] need_to_station;
    public bool[] has_broken_wheels;


    public int[] wagon_reversed_int;

    public List<float> wagon_door_anim;

    public List<float> wagon_animationTime_1;
    public List<float> wagon_animationTime_2;


    public List<float> wagon_repair_mode;
    public List<float> wagon_repair_mode_sign;
}

/// <summary>
/// State of the player's train, the one GameData stores. Json.NET constructs the object first and
/// then sets only the keys that are present, so initial values such as seed = -1, resource = 1 and
/// speed_limit_in_block_cur = -1 survive for any key a save file lacks.
/// </summary>
[System.Serializable]
public class MainTrainData {
    public bool enabled;

    public int seed = -1;

    public int train_id;

    public bool train_disabled = false;

    public bool contains_repair_wagon;
    public float repair_mode;
    public bool train_need_to_station;

    public bool contains_snowplow_wagon;
    public bool contains_broken_wheels_wagon;
    public float snowplow_mode;

    public int Real_wagon_count;

    public int disconnect_index;

    public int index_for_target;

    public float fuel;



    public int freetrain_start_index;
    public float freetrain_distance;
    public float freetrain_distance_to_set;


    public bool connect_status;

    public bool headlight_status;
    public bool insidelight_status;

    public bool all_power_status;

    public Vector3 pos;

    public Vector3 pos_for_reverse;

    public bool reversed;
    public int reversed_int;

    public bool[] wagon_collided;
    public bool train_collided;


    public float speed;
    public int speed_sign;

    public float engine_force_cur;

    public float resource = 1f;
    public float crash_brake_force;

    public int increment;

    public int station_side_cur;
    public int station_number_cur;
    public int station_path_number_cur;
    public int station_type_cur;
    public int station_number_last;

    public int cur;

    public int start_cur;
    public int start_increment;
    public int[] start_points;

    public int[] points_passed;
    public int[] points_passed_increment;

    public int speed_limit_in_block_cur = -1;


    public int points_passed_cur;

    public int lastblock;
    public int lastpoint;

    public int block_point_to_check;
    public int block_point_to_check_increment;

    public bool reserved;
    public int last_reserved_next_block_point;

    public int next_block_point;

    public bool shock_coroutine_running;
    public int shock_type;
    public int shock_type_last;
    public float shock_time;
    public float shock_speed_time;


    public bool allow_door_open;

    public bool doors_status;

    public bool doors_moving;

    public float door_anim;

    public float strelaAnim;

    public float reloadAnim = 1f;

    public bool freetrain_move_to_right_distance_running;

    public bool turn_repair_mode_coroutine_running;
    public bool turn_repair_mode_is_going_to_be_on;
    public bool repair_train_functionality_running;

    public bool turn_snowplow_mode_coroutine_running;
    public float turn_snowplow_mode_coroutine_Plug;
    public float turn_snowplow_mode_coroutine_PlugNiz;
    public int turn_snowplow_mode_coroutine_status;


    public bool[] trainIsControlling;
    public bool[] trainIsBase;
    public int[] ft_train_id;

    public byte[] collision_type;


    public bool[] wagonGameObjectActive;
    public Vector3[] wagonRBPosition;
    public Quaternion[] wagonRBRotation;
    public Vector3[] wagonRBVelocity;
    public Vector3[] wagonRBAngularVelocity;

    public int[] wagon_id;
    public int[] wagon_train_id_current;

    public bool[] wagon_is_mt_train;

    public byte[] userType;
    public bool[] need_to_station;
    public bool[] has_broken_wheels;


    public int[] wagon_reversed_int;

    public List<float> wagon_door_anim;

    public List<float> wagon_animationTime_1;
    public List<float> wagon_animationTime_2;

    public List<float> wagon_repair_mode;
    public List<float> wagon_repair_mode_sign;

    public List<float> wagon_snowplow_mode;
    public List<float> wagon_snowplow_animation;
}

/// <summary>
/// Serializable state of a car object: route position, motion, lights, collision flags and
/// rigidbody pose.
/// </summary>
[System.Serializable]
public class CarData {

    public string sourceName;

    public bool enabled;

    public int car_id;
    public int seed;
    public int start_cur;
    public int start_increment;

    public bool car_collided;

    public float speed;
    public int speed_sign;
	public float crash_brake_force;

    public int cur;
    public int increment;

    public Vector3 pos;

    public int[] points_passed;

    public int points_passed_cur;

    public int next_block_point;

    public bool curoccupation;

    public bool headlight_status;
    public bool insidelight_status;


    public bool collider_ahead;   // передний индикатор объекта
    public bool carCollision_collided;

    public bool hide_car_running;

    public bool unhide_car_running;
    public bool carGameObjectActive;
    public bool carParentObjectActive;

    public UnityEngine.Vector3 carRBPosition;
    public UnityEngine.Quaternion carRBRotation;
    public UnityEngine.Vector3 carRBVelocity;
    public UnityEngine.Vector3 carRBAngularVelocity;
}

#endregion

#region Направляющий Движения

/// <summary>
/// Serializable message entry; time is stored as a plain string, so it is written and read back as
/// text without any date parsing.
/// </summary>
[System.Serializable]
public class Message_with_actions_Data {
    public string time;
    public string text;
    public int type;
    public int train_id;
    public int wagon_id;
    public bool deletable;
}

/// <summary>
/// Serializable target entry; its two wagon id arrays stay null until assigned.
/// </summary>
[System.Serializable]
public class TargetsData {

    public int type;
    public int station;
    public int path;
    public float start;
    public float end;

    public float start_checked;
    public float end_checked;

    public string gameobject_name;

    public string targetString;


    public float completeTime;
    public float timeLimit;
    public float timeLimit2;
    public float timeLimit_fluctuation;

    public int train_id;

    public int wagonForFreetrainReference;

    public bool check_free_part;

    public int[] wagons_tc_wagon_id;
    public int[] wagons_tc_full_wagon_id;

    public int direction;
}
#endregion

#region Помехи

[System.Serializable]
public class SnowdriftsData {
    public bool enabled;
    public bool[] vertexCleaned;

    public Vector3 position;
    public Quaternion rotation;
    public float opacity;
}


[System.Serializable]
public class TrackDamageData {
    public bool enabled;
    public int point;
    public Vector3 pos;
    public float distToSetLimit;

    public float timer;
    public int speedLimit;
    public float sqrSpeedLimit;

    public int train_id_Target = -1;
}


[System.Serializable]
public class TrackRoughnessObjData {
    public bool line_enabled;

    public int objNum;

    public Vector3[] points;

    public Vector3[] pointsShifted;

    public bool[] pointsFound;
    public float[] pointsNoise;

    public int pointStart;
    public int pointEnd;

    public Vector3 posStart;
    public Vector3 posEnd;

    public float sqrDist;
    public Vector3 pos;
    public float distToSetLimit;

    public float timer;
    public int speedLimit;
    public float sqrSpeedLimit;

    public int pointsCountInLine;
    public float roughnessLevel;

    public int cluster;
    public int clusterPoint;

    public bool checkIfFullyFound_running;
    public bool checkAllRoughnessAreLower_running;



    public float lastCheckTime;
    public float lastRoughnessCheckTime;

    public bool fullyFound;
    public bool showOnMap;
    public bool grindStarted;

    public int finderType;
}

#endregion

#region TrainConfiguration
/// <summary>
/// Has no Serializable attribute: Json.NET still reads and writes its public fields, but Unity's
/// own serializer and JsonUtility do not serialize it as a field of another object.
/// </summary>
public class TrainConfigurationData {

    public bool is_electric;
    public bool is_locomotive;
    public bool allow_connection;
    public float max_speed;

    public float min_derail_accel;
    public float max_derail_accel;

    public float engine_force;

    public float friction_force_at_max_speed;

    public float brake_force;

    public float koef_air_resistance;

    public float koef_friction;

    public float fuel_start;

    public string engine_sound;
    public string svistok_sound;
    public string tifon_sound;

    public float enginePitchMin;
    public float enginePitchMax;
}
#endregion

 #endregion
