/*
 * Applies the controller's swipes to the board. Each frame it checks the four one-frame swipe
 * flags and rotates the selected row (X) or column (Y) of the controller's cube lists by one cell
 * with wrap-around, playing each moved cube's rotation animation. Only the list slots change at
 * first. Zaustavi snaps the cubes to their new cells after half a second, then has the controller
 * check for completion, holding backButtonStop for the whole second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PictureGameModeWorker : MonoBehaviour
{
    public PictureGameModeController pictureController;
    
    // Update is called once per frame
    void Update()
    {
        if (pictureController.SwipeLeft)
        {
            moveLeft();
        }

        if (pictureController.SwipeRight)
        {
            moveRight();
        }

        if (pictureController.SwipeUp)
        {
            moveUp();
        }

        if (pictureController.SwipeDown)
        {
            moveDown();
        }
    }

    /// <summary>
    /// Row X shifts left: each slot takes the cube to its right and the first cube wraps to the
    /// end, the same shift the controller's moveLeft makes on numbers.
    /// </summary>
    public void moveLeft()
    {
        List<GameObject> helpNum = new List<GameObject>();
        for (int i = 0; i < pictureController.numberOfColumns; i++)
        {
            pictureController.PuzzleGet[pictureController.X][i].GetComponent<Animator>().Play("RotateLeft");
            helpNum.Add(pictureController.PuzzleGet[pictureController.X][(i + 1) % pictureController.numberOfColumns]);
        }
        // Replaces the row inside the controller's own Puzzle, since PuzzleGet returns that list.
        pictureController.PuzzleGet[pictureController.X] = helpNum;
        StartCoroutine(Zaustavi());
    }

    /// <summary>
    /// Each slot takes the cube to its left, so the last cube wraps to the front.
    /// </summary>
    public void moveRight()
    {
        List<GameObject> helpNum = new List<GameObject>();
        for (int i = 0; i < pictureController.numberOfColumns; i++)
        {
            int n = i - 1;
            if (n < 0)
            {
                n = n + pictureController.numberOfColumns;
            }
            pictureController.PuzzleGet[pictureController.X][i].GetComponent<Animator>().Play("RotateRight");
            helpNum.Add(pictureController.PuzzleGet[pictureController.X][n]);
        }
        pictureController.PuzzleGet[pictureController.X] = helpNum;
        StartCoroutine(Zaustavi());
    }

    /// <summary>
    /// Column Y shifts down: each slot takes the cube above it, and the bottom cube wraps to the
    /// top.
    /// </summary>
    public void moveDown()
    {
        List<GameObject> helpNum = new List<GameObject>();

        for (int i = 0; i < pictureController.numberOfRows; i++)
        {
            int n = i - 1;
            if (n < 0)
            {
                n = n + pictureController.numberOfRows;
            }
            pictureController.PuzzleGet[i][pictureController.Y].GetComponent<Animator>().Play("RotateDown");
            helpNum.Add(pictureController.PuzzleGet[n][pictureController.Y]);
        }

        // The new column is built first and written back afterwards, so no cube is read from a
        // slot that was already overwritten.
        for (int i = 0; i < pictureController.numberOfRows; i++)
        {
            pictureController.PuzzleGet[i][pictureController.Y] = helpNum[i];
        }

        StartCoroutine(Zaustavi());
    }

    /// <summary>
    /// Column Y shifts up, and the top cube wraps to the bottom.
    /// </summary>
    public void moveUp()
    {
        List<GameObject> helpNum = new List<GameObject>();

        for (int i = 0; i < pictureController.numberOfRows; i++)
        {
            pictureController.PuzzleGet[i][pictureController.Y].GetComponent<Animator>().Play("RotateUp");
            helpNum.Add(pictureController.PuzzleGet[(i + 1) % pictureController.numberOfRows][pictureController.Y]);
        }

        for (int i = 0; i < pictureController.numberOfRows; i++)
        {
            pictureController.PuzzleGet[i][pictureController.Y] = helpNum[i];
        }
        StartCoroutine(Zaustavi());
    }

    IEnumerator Zaustavi()
    {
        pictureController.backButtonStop = true;
        // The wait lets the rotation animations play before SetNumbers moves the cubes to their
        // new positions.
        yield return new WaitForSeconds(0.5f);

        pictureController.SetNumbers();

        yield return new WaitForSeconds(0.1f);
        pictureController.CheckForErrors();


        // The waits of 0.5 + 0.1 + 0.4 seconds add up to the controller's one-second swipe lock.
        yield return new WaitForSeconds(0.4f);
        pictureController.backButtonStop = false;
        yield return null;
    }
}
