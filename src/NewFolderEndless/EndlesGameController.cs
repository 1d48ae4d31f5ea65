/*
 * Runs the endless sliding puzzle. It builds a rows by columns grid of numbered cubes, scrambles
 * it with cyclic row and column shifts, and turns mouse or touch drags into swipe flags that last
 * one frame. EndlesGameWorker reads those flags together with X and Y, rotates the Puzzle lists,
 * then calls SetNumbers and CheckForErrors here. numbers holds the label layout used for
 * scrambling, while Puzzle holds the cube objects by slot. Because CheckForErrors reads the cubes'
 * text, whether the grid is solved depends on what the cubes show. A solved grid larger than 2x2
 * adds one to the saved endless win count.
 */
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using TMPro;
public class EndlesGameController : MonoBehaviour
{
    private bool swipeLeft;
    private bool swipeRight;
    private bool swipeUp;
    private bool swipeDown;
    private bool isDraging = false;
    private Vector2 startTouch;
    private Vector2 swipeDelta;
    /// <summary>
    /// Row (xx) and column (yy) in Puzzle of the cube last pressed; these are exposed as X and Y.
    /// </summary>
    private int xx;
    private int yy;

    /// <summary>
    /// Cube objects indexed [row][column]. Row 0 is at the top, because y decreases as the row
    /// index grows.
    /// </summary>
    List<List<GameObject>> Puzzle = new List<List<GameObject>>();
    List<List<int>> numbers = new List<List<int>>();
    public GameObject cubeWithNumbersPref;
    /// <summary>
    /// Gap between cubes in world units; each cube takes up 1 unit plus this gap.
    /// </summary>
    private float offset = 0.05f;
    public int numberOfRows;
    public int numberOfColumns;
    private float startPosX = -2;
    private float startPosY = 2;

    private GameObject clickedPuzzlePiece;

    private ScoreGameData scoreGameData;

    private int endlessWins;

    private bool stopMoving;

    /// <summary>
    /// Lets a solved grid add to endlessWins only once, until InitialiseLevel or ShuffleAnim sets
    /// this back to true.
    /// </summary>
    bool justOnce = true;


    private void Start()
    {

        InitialiseLevel();
    }

    public void InitialiseLevel()
    {
       // PlayerPrefs returns 0 when the key is absent. When the counter is 5 modulo 6 and an ad is
       // ready, the video placement is shown, so counter values 5, 11 and 17 trigger ads. The
       // counter is then increased and stored.
       int odgledano = PlayerPrefs.GetInt("game");
        
        if (odgledano % 6 == 5)
        {
            if (Advertisement.IsReady())
            {
                Advertisement.Show("video");
            }
        }
        odgledano++;
        PlayerPrefs.SetInt("game", odgledano);
        justOnce = true;
        // Centres the grid on the origin. For 4 columns, (4 + 3*0.05 - 1) / -2 = -1.575, and the
        // last column lands at -1.575 + 3*1.05 = 1.575. startPosY does the same upward for rows.
        startPosX = (numberOfColumns + (numberOfColumns - 1) * offset - 1) / -2;
        startPosY = (numberOfRows + (numberOfRows - 1) * offset - 1) / 2;
        // The order matters: the cubes must exist before CheckForErrors colours them.
        // RandomiseNumbers never leaves the grid solved, so this first check does not count a win.
        InitialiseNumbers();
        CheckForErrors();
        SetupCameraSize();

    }

    public void SetupCameraSize()
    {
        // sizeY is the grid's world width, taken from the column count, and sizeX is its height,
        // taken from the rows; both include the gaps.
        float sizeY = numberOfColumns + (numberOfColumns - 1) * offset;
        float sizeX = numberOfRows + (numberOfRows - 1) * offset;
        float widthO = Screen.width;
        float heightO = Screen.height;

        Debug.Log(sizeY / sizeX);
        Debug.Log(widthO / (0.68f * heightO));
        float camSize;

        // Both outer branches pick camSize the same way, and the outer test only changes the log
        // text. If the grid's width-to-height ratio is below width/(0.68*height), the size comes
        // from the grid height (sizeX*0.68); otherwise it is set so the grid fills the screen
        // width. Example: a 1080x1920 screen and a 4x4 grid compare 1 against 0.827, so camSize =
        // 4.15/2/0.5625 ≈ 3.69, giving a visible width of 2*3.69*0.5625 = 4.15.
        if (widthO / ((0.7f) * heightO) < 1)
        {
            Debug.Log("duguljasti ekran");
            Debug.Log(0.68f * heightO);
            if (sizeY / sizeX < widthO / ((0.68f) * heightO))
            {
                Debug.Log("do vrha");
                camSize = sizeX * 0.68f;
            }
            else
            {
                Debug.Log("do strane");
                camSize = sizeY / 2 / (widthO / heightO);
            }
            Debug.Log(camSize);
        }
        else
        {
            Debug.Log("debeli ekrna");
            if (sizeY / sizeX < widthO / ((0.68f) * heightO))
            {
                Debug.Log("do vrha");
                camSize = sizeX * 0.68f;
            }
            else
            {
                Debug.Log("do strana");
                camSize = sizeY / 2 / (widthO / heightO);
            }
            Debug.Log(camSize);
        }



        Camera.main.orthographicSize = camSize;
    }
    /// <summary>
    /// Destroys the cube objects but leaves the Puzzle list itself in place; InitialiseNumbers
    /// replaces it with a new list.
    /// </summary>
    public void DestroyPreviousGame()
    {
        for (int i = 0; i < Puzzle.Count; i++)
        {
            for (int j = 0; j < Puzzle[i].Count; j++)
            {
                Destroy(Puzzle[i][j]);
            }
        }
    }


    public void InitialiseNumbers()
    {

        // Builds the solved layout row by row as i*columns + j + 1. For 3 columns, row 1 holds 4,
        // 5 and 6.
        numbers = new List<List<int>>();
        for (int i = 0; i < numberOfRows; i++)
        {
            List<int> tempList = new List<int>();
            for (int j = 0; j < numberOfColumns; j++)
            {

                int Broj = i * numberOfColumns + j + 1;
                tempList.Add(Broj);
            }
            numbers.Add(tempList);

        }
        // numbers is scrambled before any cube exists, so each cube is created already showing its
        // scrambled label.
        RandomiseNumbers();
        Puzzle = new List<List<GameObject>>();
        for (int i = 0; i < numberOfRows; i++)
        {
            List<GameObject> tempList = new List<GameObject>();
            for (int j = 0; j < numberOfColumns; j++)
            {
                // Slot (i, j) sits at (startPosX + j*(1+offset), startPosY - i*(1+offset));
                // SetNumbers uses the same formula.
                GameObject CWN = Instantiate(cubeWithNumbersPref, new Vector3(startPosX + (j + j * offset), startPosY - (i + i * offset), 0), Quaternion.identity);
                CWN.transform.eulerAngles = new Vector3(90f, 0, 0f);
                CWN.GetComponentInChildren<TextMeshPro>().text = numbers[i][j].ToString();


                tempList.Add(CWN);
            }

            Puzzle.Add(tempList);
        }

    }

    public void SetNumbersOnPuzzles()
    {
        for (int i = 0; i < numberOfRows; i++)
        {
            for (int j = 0; j < numberOfColumns; j++)
            {
                Puzzle[i][j].GetComponentInChildren<TextMeshPro>().text = numbers[i][j].ToString();
            }
        }
    }

    public void RandomiseNumbers()
    {
        int sum = 0;
        // Applies 5*rows*columns random single-step shifts, for example 45 on a 3x3 grid. Each
        // step is a cyclic row or column shift, so the same kind of swipe can undo it.
        int brojZaKolko = 5;
        for (int a = 0; a < brojZaKolko * numberOfRows * numberOfColumns; a++)
        {
            int vertOrHor = UnityEngine.Random.Range(0, 2);
            if (vertOrHor == 1)
            {
                int redRandom = UnityEngine.Random.Range(0, numberOfRows);
                int direction = UnityEngine.Random.Range(0, 2);
                if (direction == 1)
                {
                    moveRight(redRandom);
                }
                else
                {
                    moveLeft(redRandom);
                }
            }
            else
            {
                int kolRandom = UnityEngine.Random.Range(0, numberOfColumns);
                int direction = UnityEngine.Random.Range(0, 2);
                if (direction == 1)
                {
                    moveUp(kolRandom);
                }
                else
                {
                    moveDown(kolRandom);
                }
            }

        }

        for (int i = 0; i < numberOfRows; i++)
        {
            for (int j = 0; j < numberOfColumns; j++)
            {
                if (numbers[i][j] == i * numberOfColumns + j + 1)
                    sum++;
            }
        }

        // Counts labels already in their solved slot, and scrambles again on top of the current
        // layout while that count exceeds rows*columns/2 - 1 in integer math. A 3x3 grid allows at
        // most 3 labels in place and a 2x2 grid at most 1, so the result is never already solved.
        if (sum > (numberOfRows * numberOfColumns) / 2 - 1)
        {
            RandomiseNumbers();
        }

    }


    // Update is called once per frame
    void Update()
    {
        // Swipe flags are cleared on every Update and set again only when a new swipe is
        // recognised further down.
        swipeLeft = swipeRight = swipeUp = swipeDown = false;
        if (Input.GetMouseButtonDown(0))
        {
            isDraging = true;
            startTouch = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            isDraging = false;
            Reset();
        }
        // When any touch exists, its phase can also start or end the drag, and its position is
        // used for swipeDelta.
        if (Input.touches.Length > 0)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                isDraging = true;
                startTouch = Input.touches[0].position;
            }

            else if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
            {
                isDraging = false;
                Reset();
            }
        }

        swipeDelta = Vector2.zero;
        if (isDraging)
        {
            if (Input.touches.Length > 0)
            {
                swipeDelta = Input.touches[0].position - startTouch;
            }
            else if (Input.GetMouseButton(0))
            {
                swipeDelta = (Vector2)Input.mousePosition - startTouch;
            }
        }

        // Only a mouse-down frame that hits a collider updates xx and yy, so a press that hits
        // nothing keeps the previous row and column. The break exits only the inner loop.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out RaycastHit hit))
        {
            GameObject hitPuzzle = hit.collider.transform.gameObject;
            if (Input.GetMouseButtonDown(0))
            {
                clickedPuzzlePiece = hitPuzzle;


                for (int i = 0; i < Puzzle.Count; i++)
                {
                    for (int j = 0; j < Puzzle[i].Count; j++)
                    {
                        if (Puzzle[i][j] == clickedPuzzlePiece)
                        {
                            xx = i;
                            yy = j;
                            break;
                        }
                    }
                }

            }

        }
        
        // A drag counts as a swipe once it is longer than 100 pixels, and the larger axis decides
        // the direction. Screen y grows upward, so a negative y is a swipe down. Reset then ends
        // the drag, and stopMoving blocks new swipes for one second.
        if (stopMoving == false && swipeDelta.magnitude > 100)
        {
            float x = swipeDelta.x;
            float y = swipeDelta.y;
            if (Mathf.Abs(x) > Mathf.Abs(y))
            {
                if (x < 0)
                {
                    swipeLeft = true;
                }
                else
                {
                    swipeRight = true;
                }
            }
            else
            {
                if (y < 0)
                {
                    swipeDown = true;
                }
                else
                {
                    swipeUp = true;
                }

            }
            stopMoving = true;
            Reset();
            StartCoroutine(StartmovingAfterSecond());
        }
       
        
    }


    IEnumerator StartmovingAfterSecond()
    {
        yield return new WaitForSeconds(1f);
        stopMoving = false;
    }


    public bool SwipeLeft
    {
        get { return swipeLeft; }
    }
    public bool SwipeRight
    {
        get { return swipeRight; }
    }
    public bool SwipeUp
    {
        get { return swipeUp; }
    }
    public bool SwipeDown
    {
        get { return swipeDown; }
    }
    /// <summary>
    /// X is the row index and Y the column index of the pressed cube.
    /// </summary>
    public int X
    {
        get { return xx; }
    }
    public int Y
    {
        get { return yy; }
    }

    /// <summary>
    /// Returns the live list, so EndlesGameWorker reorders this controller's own grid through it.
    /// </summary>
    public List<List<GameObject>> PuzzleGet
    {
        get { return Puzzle; }
    }

    /// <summary>
    /// Moves each cube to the world position of the slot it now holds in Puzzle, after the worker
    /// has reordered the lists.
    /// </summary>
    public void SetNumbers()
    {
        for (int i = 0; i < numberOfRows; i++)
        {
            for (int j = 0; j < numberOfColumns; j++)
            {
                Puzzle[i][j].transform.position = new Vector3(startPosX + (j + j * offset), startPosY - (i + i * offset), 0);
            }
        }
    }
    /// <summary>
    /// Cyclic shift of a row one place left: [1,2,3] becomes [2,3,1]. moveRight turns it into
    /// [3,1,2].
    /// </summary>
    public void moveLeft(int row)
    {
        List<int> tempList = new List<int>();
        for (int j = 0; j < numberOfColumns; j++)
        {

            tempList.Add(numbers[row][(j + 1) % numberOfColumns]);
        }
        numbers[row] = tempList;
    }
    public void moveRight(int row)
    {
        List<int> tempList = new List<int>();
        for (int j = 0; j < numberOfColumns; j++)
        {
            int z = j - 1;
            if (z < 0)
            {
                z += numberOfColumns;
            }
            tempList.Add(numbers[row][z]);

        }
        numbers[row] = tempList;

    }
    /// <summary>
    /// Cyclic shift of a column one row down, toward the larger row index. Top to bottom, [1,4,7]
    /// becomes [7,1,4]; moveUp turns it into [4,7,1].
    /// </summary>
    public void moveDown(int column)
    {
        List<int> tempList = new List<int>();

        for (int i = 0; i < numberOfRows; i++)
        {
            int j = i - 1;
            if (j < 0)
            {
                j += numberOfRows;
            }
            tempList.Add(numbers[j][column]);
        }
        for (int i = 0; i < numberOfRows; i++)
        {

            numbers[i][column] = tempList[i];

        }
    }

    public void moveUp(int column)
    {
        List<int> tempList = new List<int>();

        for (int i = 0; i < numberOfRows; i++)
        {

            tempList.Add(numbers[(i + 1) % numberOfRows][column]);
        }
        for (int i = 0; i < numberOfRows; i++)
        {

            numbers[i][column] = tempList[i];

        }


    }

    public void Shuffle()
    {
        StartCoroutine(ShuffleAnim());

    }

    /// <summary>
    /// Scrambles numbers and starts a random rotate animation on every cube. After 0.5 seconds it
    /// writes the new labels onto the cubes, which keep their positions. justOnce is set back to
    /// true so that solving the new layout can count again.
    /// </summary>
    IEnumerator ShuffleAnim()
    {
        AudioManager.instance.Play("MainClick");
        RandomiseNumbers();
        for (int i = 0; i < numberOfRows; i++)
        {

            for (int j = 0; j < numberOfColumns; j++)
            {
                int a = UnityEngine.Random.Range(0, 4);
                Debug.Log(a);

                if (a == 0)
                {

                    Puzzle[i][j].GetComponent<Animator>().Play("RotateUp");
                }

                if (a == 1)
                {

                    Puzzle[i][j].GetComponent<Animator>().Play("RotateLeft");
                }
                if (a == 2)
                {

                    Puzzle[i][j].GetComponent<Animator>().Play("RotateRight");
                }
                if (a == 3)
                {

                    Puzzle[i][j].GetComponent<Animator>().Play("RotateDown");
                }
            }
        }
        justOnce = true; 
        yield return new WaitForSeconds(0.5f);
        SetNumbersOnPuzzles();
        CheckForErrors();

}


    /// <summary>
    /// Colours each cube green when its shown text equals the solved label for its slot (i*columns
    /// + j + 1), and white otherwise. On a full solve, it first reloads the saved count so the
    /// increment builds on the stored value. It then adds one, only for grids wider and taller than
    /// 2 and only while justOnce is true, and saves.
    /// </summary>
    public void CheckForErrors()
    {
        bool result = true;
        for (int i = 0; i < numberOfRows; i++)
        {
            for (int j = 0; j < numberOfColumns; j++)
            {
                if ((i * numberOfColumns + j + 1).ToString() == Puzzle[i][j].GetComponentInChildren<TextMeshPro>().text)
                {
                    Puzzle[i][j].GetComponent<Renderer>().material.color = Color.green;

                }
                else
                {
                    Puzzle[i][j].GetComponent<Renderer>().material.color = Color.white;
                    result = false;
                }

            }
        }

        if (result)
        {
            LoadScoreAndStars();
            if (justOnce == true)
            {
                if (numberOfColumns > 2 && numberOfRows > 2)
                {
                    endlessWins++;
                    justOnce = false;
                }
            }
            // Saving also happens on solved checks that added nothing.
            SaveScoreAndStars();
        }

    }

    /// <summary>
    /// Ends the current drag; called when the press is released and after each recognised swipe.
    /// </summary>
    void Reset()
    {
        startTouch = swipeDelta = Vector2.zero;
        isDraging = false;
    }

    public void HideCubes()
    {
        for (int i = 0; i < Puzzle.Count; i++)
        {
            for (int j = 0; j < Puzzle[i].Count; j++)
            {
                Puzzle[i][j].SetActive(false);
            }
        }
    }

    public void ShowCubes()
    {
        for (int i = 0; i < Puzzle.Count; i++)
        {
            for (int j = 0; j < Puzzle[i].Count; j++)
            {
                Puzzle[i][j].SetActive(true);
            }
        }
    }


    /// <summary>
    /// Writes only if some earlier load has produced a ScoreGameData, so nothing is written while
    /// the file is missing or unreadable. File.Create overwrites the file, and only EndlessWins is
    /// changed on the loaded object before it is written back.
    /// </summary>
    private void SaveScoreAndStars()
    {

        FileStream dataStream = null;
        try
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();

            if (scoreGameData != null)
            {
                dataStream = File.Create(Application.persistentDataPath + "/ScoreGameData.dat");
                scoreGameData.EndlessWins = endlessWins;
                binaryFormatter.Serialize(dataStream, scoreGameData);
            }

        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        finally
        {
            if (dataStream != null)
            {
                dataStream.Close();
            }
        }
    }
    /// <summary>
    /// Errors such as a missing file are logged, and endlessWins and scoreGameData keep their
    /// earlier values. The stream is closed in finally in either case.
    /// </summary>
    private void LoadScoreAndStars()
    {

        FileStream dataStream = null;
        try
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            dataStream = File.Open(Application.persistentDataPath + "/ScoreGameData.dat", FileMode.Open);
            scoreGameData = (ScoreGameData)binaryFormatter.Deserialize(dataStream);

            if (scoreGameData != null)
            {
                endlessWins = scoreGameData.EndlessWins;
            }

        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        finally
        {
            if (dataStream != null)
            {
                dataStream.Close();
            }
        }
    }
}
