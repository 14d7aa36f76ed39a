using UnityEngine;

public class MainTrain : MonoBehaviour
{
    //точка пути, от которой ищутся следующие блоки, и направление движения
    public int block_point_to_check;
    public int block_point_to_check_increment = 1;

    void Start()
    {
        //восстанавливаем из загруженного сохранения
        if (DataPersistenceManager.DPM != null && DataPersistenceManager.DPM.gameData != null)
        {
            block_point_to_check = DataPersistenceManager.DPM.gameData.mainTrain.block_point_to_check;
            block_point_to_check_increment = DataPersistenceManager.DPM.gameData.mainTrain.block_point_to_check_increment;
        }
    }
}
