/*
 * Rebuilds copies of mainModel under this object: rows copies along world x and cols copies along
 * world z, with each line starting one step from mainModel. addRows and addCols change a count and
 * repaint.
 */
using UnityEngine;

public class CloneGroupController : MonoBehaviour
{

    public int rows;
    public int cols;
    public float distRow=2;
    public float distCol=2;
    public GameObject mainModel;
    public void addRows(int addrow)
    {
        rows += addrow;
        paintModels();
    }
    public void addCols(int addcol)
    {
        cols += addcol;
        paintModels();
    }
    public void paintModels()
    {

        // Destroy is deferred to the end of the frame, so the old copies still exist during the
        // rest of this call.
        foreach (Transform child in transform)
        {
            if (child.gameObject != mainModel)
                Destroy(child.gameObject);
        }

        for (int i = 1; i <= Mathf.Abs(rows); i++)
        {

            GameObject temp = Instantiate(mainModel.gameObject, transform);
            temp.transform.position = mainModel.transform.position;
            temp.name = mainModel.name;

            // rows / |rows| is integer division giving 1 or -1, so the sign picks the direction.
            // For example, rows -3 with distRow 2 places copies at x-2, x-4 and x-6. When rows is
            // 0 the loop never runs.
            temp.transform.position = new Vector3(temp.transform.position.x + (i * (distRow * (rows / Mathf.Abs(rows)))), temp.transform.position.y, temp.transform.position.z);

        }

        // |cols| copies are laid along world z in the same way, distCol apart.
        for (int i = 1; i <= Mathf.Abs(cols); i++)
        {

            GameObject temp = Instantiate(mainModel.gameObject, transform);
            temp.transform.position = mainModel.transform.position;
            temp.name = mainModel.name;

            temp.transform.position = new Vector3(temp.transform.position.x, temp.transform.position.y, temp.transform.position.z + (i * (distCol * (cols / Mathf.Abs(cols)))));

        }
    }

}
