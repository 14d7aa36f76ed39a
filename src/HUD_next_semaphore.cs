/*
 * Each frame, colors this object's renderer to show the signal ahead of the main train. It reads
 * the train's check point and increment, asks PathAnalizer for the next two block points, and sums
 * the block and path values of the first point. A positive sum shows red, zero shows green, and
 * green turns yellow when PathAnalizer reports the second point as occupied. Colors are applied
 * through a MaterialPropertyBlock, so the shared material is left unchanged.
 */
using UnityEngine;

public class HUD_next_semaphore : MonoBehaviour
{
    private MainTrain maintrain;

    private int block;
    private int path;
    private int point1;
    private int point2;


    private int[] points_block;
    private int[] points_path;


    public int status;

    public bool next_block_status;
    private bool last_next_block_status;
    private int[] blocks;
    private int[] paths;

    private Renderer rend_light;
    private int block_point_to_check;
    private int block_point_to_check_increment;


    private PathAnalizer pathanalizer;

    private void Start()
    {
        pathanalizer = GameObject.Find("path").GetComponent<PathAnalizer>();

        maintrain = GameObject.Find("train").GetComponent<MainTrain>();
        // These keep the array objects PathAnalizer held at Start: element changes it makes later
        // are seen here, but an array it assigns afresh is not.
        blocks = pathanalizer.blocks;
        points_block = pathanalizer.points_block;
        paths = pathanalizer.paths;
        points_path = pathanalizer.points_path;




        rend_light = GetComponent<Renderer>();

        propBlock = new MaterialPropertyBlock();
        colorID = Shader.PropertyToID("_Color");

        // Reading the renderer's current block first keeps any other per-renderer properties when
        // only the color is set later.
        rend_light.GetPropertyBlock(propBlock);
    }



    public Color color_red_on;
    public Color color_green_on;
    public Color color_yellow_on;
    Color curcolor;
    /// <summary>
    /// Starts at -1 so the first frame sets a color whenever the first status is not -1.
    /// </summary>
    int laststatus = -1;



    MaterialPropertyBlock propBlock;
    int colorID;


    private void Update()
    {
        block_point_to_check = maintrain.block_point_to_check;
        block_point_to_check_increment = maintrain.block_point_to_check_increment;



        
        pathanalizer.find_next_2_block_point(block_point_to_check, block_point_to_check_increment, out point1, out point2);



        


        // Определяем блок и путь для point1 (это текущая точка)
        block = points_block[point1];
        path = points_path[point1];

        // For example, a block value of 1 and a path value of 0 give status 1, which shows red;
        // both 0 give status 0, which shows green.
        status = blocks[block] + paths[path];



        // Проверка, только если значение изменилась
        if (laststatus != status)
        {

            // Если сейчас красный свет
            if (status > 0)
            {

                curcolor = color_red_on;
                propBlock.SetColor(colorID, curcolor);
                rend_light.SetPropertyBlock(propBlock);

            }
            else
            {

                // Clearing this when going green makes the yellow check below run again this same
                // frame: if the next point is still occupied, green is at once replaced by yellow.
                last_next_block_status = false;
                curcolor = color_green_on;
                propBlock.SetColor(colorID, curcolor);
                rend_light.SetPropertyBlock(propBlock);


            }

            laststatus = status;

        }



        next_block_status = pathanalizer.checkoccupation(point2) ;

   

        // Yellow is considered only at status 0, so it never overrides red.
        if (status == 0)
        {

            // Проверка, только если значение изменилась
            if (last_next_block_status != next_block_status)
            {

                if (next_block_status)
                {

                    curcolor = color_yellow_on;
                    propBlock.SetColor(colorID, curcolor);
                    rend_light.SetPropertyBlock(propBlock);

                }
                else
                {

                    curcolor = color_green_on;
                    propBlock.SetColor(colorID, curcolor);
                    rend_light.SetPropertyBlock(propBlock);


                }
                last_next_block_status = next_block_status;
            }
        }
     }

}
