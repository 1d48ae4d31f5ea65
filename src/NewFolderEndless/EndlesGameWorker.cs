/*
 * Applies swipes to the cube objects. Each Update it checks the controller's one-frame swipe flags
 * and cyclically shifts the pressed cube's row (for left or right) or column (for up or down) in
 * the controller's Puzzle lists, playing a rotate animation on each cube in that line. Zaustavi
 * then waits, snaps every cube to its new slot with SetNumbers and runs CheckForErrors. The
 * controller's numbers list is not changed here, because the cubes carry their own labels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndlesGameWorker : MonoBehaviour
{
    
    public EndlesGameController endlessController;

    

    // Update is called once per frame
    void Update()
    {
        if (endlessController.SwipeLeft)
        {
            moveLeft();
        }

        if (endlessController.SwipeRight)
        {
            moveRight();
        }
        if (endlessController.SwipeUp)
        {
            moveUp();
        }
        if (endlessController.SwipeDown)
        {
            moveDown();
        }
        
    }

    public void moveLeft()
    {
       
            List<GameObject> tempList = new List<GameObject>();
            for (int j = 0; j < endlessController.numberOfColumns; j++)
            {

                // Animations start on the cubes in their old order, before the row list is
                // replaced. Index (j+1) wraps around, so [a,b,c] becomes [b,c,a], matching the
                // controller's moveLeft.
                endlessController.PuzzleGet[endlessController.X][j].GetComponent<Animator>().Play("RotateLeft");
                tempList.Add(endlessController.PuzzleGet[endlessController.X][(j + 1) % endlessController.numberOfColumns]);
            }
            endlessController.PuzzleGet[endlessController.X] = tempList;

        StartCoroutine(Zaustavi());
    }
    public void moveRight()
    {
    
            List<GameObject> tempList = new List<GameObject>();
            for (int j = 0; j < endlessController.numberOfColumns; j++)
            {
                int z = j - 1;
                if (z < 0)
                {
                    z += endlessController.numberOfColumns;
                }
              
                endlessController.PuzzleGet[endlessController.X][j].GetComponent<Animator>().Play("RotateRight");
                // z is j-1 wrapped to the last column, so [a,b,c] becomes [c,a,b].
                tempList.Add(endlessController.PuzzleGet[endlessController.X][z]);

            }
            endlessController.PuzzleGet[endlessController.X] = tempList;

        StartCoroutine(Zaustavi());

    }
    public void moveDown()
    {
   
            List<GameObject> tempList = new List<GameObject>();

            for (int i = 0; i < endlessController.numberOfRows; i++)
            {
                int j = i - 1;
                if (j < 0)
                {
                    j += endlessController.numberOfRows;
                }
              
                endlessController.PuzzleGet[i][endlessController.Y].GetComponent<Animator>().Play("RotateDown");
                // Each slot takes the cube from the row above, wrapping at the top, and the column
                // is written back afterwards. Top to bottom, [a,b,c] becomes [c,a,b].
                tempList.Add(endlessController.PuzzleGet[j][endlessController.Y]);
            }
            for (int i = 0; i < endlessController.numberOfRows; i++)
            {

                endlessController.PuzzleGet[i][endlessController.Y] = tempList[i];

            }


        StartCoroutine(Zaustavi());
    }

    public void moveUp()
    {
            List<GameObject> tempList = new List<GameObject>();

            for (int i = 0; i < endlessController.numberOfRows; i++)
            {
      
                endlessController.PuzzleGet[i][endlessController.Y].GetComponent<Animator>().Play("RotateUp");
                // Each slot takes the cube from the row below, wrapping at the bottom: top to
                // bottom, [a,b,c] becomes [b,c,a].
                tempList.Add(endlessController.PuzzleGet[(i + 1) % endlessController.numberOfRows][endlessController.Y]);
            }
            for (int i = 0; i < endlessController.numberOfRows; i++)
            {

                endlessController.PuzzleGet[i][endlessController.Y] = tempList[i];

            }

        StartCoroutine(Zaustavi());
    }

    /// <summary>
    /// The cubes stay where they are for 0.5 seconds while the rotate animation plays, then jump to
    /// their new slots. A further 0.1 seconds passes before the grid is checked.
    /// </summary>
    IEnumerator Zaustavi()
    {
        yield return new WaitForSeconds(.5f);
        endlessController.SetNumbers();
        yield return new WaitForSeconds(.1f);
        endlessController.CheckForErrors();
        
        yield return null;
    }

}
