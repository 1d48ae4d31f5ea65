/*
 * Applies the controller's swipes to the cube grid. Each swipe rotates the pressed cube's row
 * (left or right) or column (up or down) by one place with wraparound, plays the matching
 * animation on every cube in that line, and reorders the controller's lists. Zaustavi then waits
 * for the animation, snaps the cubes to their new slots and checks for a solved grid. It holds
 * backButtonStop for one second, the same length as the controller's swipe lock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengesGameWorker : MonoBehaviour
{
    public ChallengesGameController challengesController;

    private void Update()
    {
        // The controller sets only one direction flag per swipe, so at most one branch runs.
        if (challengesController.SwipeLeft)
        {

            moveLeft();
        }

        if (challengesController.SwipeRight)
        {

            moveRight();
        }
        if (challengesController.SwipeUp)
        {

            moveUp();
        }

        if (challengesController.SwipeDown)
        {

            moveDown();
        }
    }

    public void moveLeft()
    {

        List<GameObject> temp = new List<GameObject>();
        for (int j = 0; j < challengesController.numberOfColumns; j++)
        {
            // The animation starts on the cubes in their old order, then the list is rebuilt so
            // slot j takes the cube from j+1: [a,b,c] becomes [b,c,a].
            challengesController.PuzzleGet[challengesController.X][j].GetComponent<Animator>().Play("RotateLeft");
            temp.Add(challengesController.PuzzleGet[challengesController.X][(j + 1) % challengesController.numberOfColumns]);
        }

        challengesController.PuzzleGet[challengesController.X] = temp;
        StartCoroutine(Zaustavi());

    }
    public void moveRight()
    {

        List<GameObject> temp = new List<GameObject>();

        for (int j = 0; j < challengesController.numberOfColumns; j++)
        {
            // Slot j takes the cube from j-1, and slot 0 wraps to the last column: [a,b,c] becomes
            // [c,a,b].
            int pom = j - 1;
            if (pom < 0) pom += challengesController.numberOfColumns;
            challengesController.PuzzleGet[challengesController.X][j].GetComponent<Animator>().Play("RotateRight");
            temp.Add(challengesController.PuzzleGet[challengesController.X][pom]);
        }

        challengesController.PuzzleGet[challengesController.X] = temp;
        StartCoroutine(Zaustavi());
    }
    public void moveDown()
    {

        List<GameObject> temp = new List<GameObject>();
        for (int i = 0; i < challengesController.numberOfRows; i++)
        {
            int pom = i - 1;
            if (pom < 0) pom += challengesController.numberOfRows;
            challengesController.PuzzleGet[i][challengesController.Y].GetComponent<Animator>().Play("RotateDown");

            // Cubes are collected first and written afterwards, so no slot is read after it has
            // been overwritten. Row 0 is the top, so the bottom cube wraps to the top.
            temp.Add(challengesController.PuzzleGet[pom][challengesController.Y]);
        }
        for (int i = 0; i < challengesController.numberOfRows; i++)
        {
            challengesController.PuzzleGet[i][challengesController.Y] = temp[i];
        }
        StartCoroutine(Zaustavi());

    }
    public void moveUp()
    {

        List<GameObject> temp = new List<GameObject>();
        for (int i = 0; i < challengesController.numberOfRows; i++)
        {
            challengesController.PuzzleGet[i][challengesController.Y].GetComponent<Animator>().Play("RotateUp");
            // Slot i takes the cube from the row below, and the top cube wraps to the bottom.
            temp.Add(challengesController.PuzzleGet[(i + 1) % challengesController.numberOfRows][challengesController.Y]);
        }
        for (int i = 0; i < challengesController.numberOfRows; i++)
        {
            challengesController.PuzzleGet[i][challengesController.Y] = temp[i];
        }

        StartCoroutine(Zaustavi());
    }

    IEnumerator Zaustavi()
    {
        challengesController.backButtonStop = true;

        // The half-second wait lets the rotate animation play before SetNumbers moves the cubes.
        // CheckForErrors then colours them and may start completion.
        yield return new WaitForSeconds(.5f);
        challengesController.SetNumbers();
        yield return new WaitForSeconds(.1f);
        challengesController.CheckForErrors();
        yield return new WaitForSeconds(.4f);
        challengesController.backButtonStop = false;
        yield return null;
    }
}
