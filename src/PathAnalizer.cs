using UnityEngine;

public class PathAnalizer : MonoBehaviour
{
    public int[] blocks;       //число поездов в каждом блоке
    public int[] paths;        //число поездов на каждом станционном пути
    public int[] points_block; //блок каждой точки пути
    public int[] points_path;  //станционный путь каждой точки пути

    //первая точка следующего блока и первая точка блока после него
    public void find_next_2_block_point(int point, int increment, out int point1, out int point2)
    {
        // With blocks of three points, starting at point 1 and going forward this gives 3 and 6.
        point1 = find_next_block_point(point, increment);
        point2 = find_next_block_point(point1, increment);
    }

    //в конце пути останавливаемся на последней точке
    int find_next_block_point(int point, int increment)
    {
        int p = point;
        // Never leaves the array: past the end it returns the last point reached, or point itself
        // at an edge.
        while (p + increment >= 0 && p + increment < points_block.Length)
        {
            p += increment;
            if (points_block[p] != points_block[point])
            {
                return p;
            }
        }
        return p;
    }

    public bool checkoccupation(int point)
    {
        return blocks[points_block[point]] + paths[points_path[point]] > 0;
    }
}
