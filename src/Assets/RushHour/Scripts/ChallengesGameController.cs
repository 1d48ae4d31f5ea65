/*
 * Runs one challenge level of a sliding-number grid. ActivateLevel builds a grid of numbered cube
 * objects from a nested int list, centres it on the origin and sizes the orthographic camera to
 * fit. Update turns a mouse or touch drag into swipe flags that last one frame, and records the
 * row and column of the cube under the pointer when it is pressed. A separate worker reads those
 * flags and PuzzleGet, rotates one grid line, then calls SetNumbers and CheckForErrors. When every
 * cube shows its row-major position, CheckForErrors scores the run, saves it through the saver on
 * the LevelManager object and plays the completion screen, while global totals go to a binary file
 * in persistentDataPath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class ChallengesGameController : MonoBehaviour
{
    bool swipeLeft;
    bool swipeRight;
    bool swipeUp;
    bool swipeDown;
    bool isDraging = false;
    Vector2 startTouch, swipeDelta;

    /// <summary>
    /// Row (xx) and column (yy) of the cube last pressed; exposed as X and Y and read by the worker
    /// to pick which row or column to rotate.
    /// </summary>
    int xx, yy;

    public GameObject cubeWithNumbersPref;

    public int numberOfRows;
    public int numberOfColumns;

    /// <summary>
    /// Cube objects indexed [row][column]; the worker reorders these lists, so list order, not a
    /// cube's label, is the current layout.
    /// </summary>
    List<List<GameObject>> Puzzle = new List<List<GameObject>>();
    List<List<int>> numbers = new List<List<int>>();

    /// <summary>
    /// Gap between neighbouring cubes in world units; each cube takes 1 unit plus this gap in every
    /// position and camera formula.
    /// </summary>
    float offset = 0.05f;
    float startPosX = -2f;
    float startPosY = 2f;

    private GameObject clickedPuzzlePiece;

    private int currentLevel;
    private int currentScore;
    private int bestScore;

    [HideInInspector]
    public int numberOfPlayerMoves;

    public Text ScoreText;
    public Text BestScoreText;

    public GameObject PuzzleCompletedHolder;
    public GameObject InGameUIHolder;

    int globalScore, globalStars;
    int completedPuzzles;

    ScoreGameData scoreGameData;
    public Animator defaultPanelHolder;
    public GameObject KindWord;
    public List<string> KindWords;
    /// <summary>
    /// Cleared when a puzzle is completed and set again at the end of ShowPuzzleCompleted; while
    /// false, Update accepts no swipes.
    /// </summary>
    bool mainSwitch = true;

    /// <summary>
    /// Set after each accepted swipe and cleared one second later by StartmovingAfterSecond, so at
    /// most one swipe is accepted per second.
    /// </summary>
    bool stopMoving = false;
    public GameObject Sakriji;

    public GameObject adsButton;

    private void Start()
    {
       
    }
    [HideInInspector]
    public bool nextretrymenuButtonStop = true;
    [HideInInspector]
    public bool backButtonStop = false;

    public void ActivateLevel(List<List<int>> challengeNumbers, int numOfLevel)
    {

        // Persistent count of started levels; with GetInt's default of 0 for a missing key, the
        // video ad is tried on the 6th, 12th, and later starts (values 5, 11, and so on), and the
        // count advances whether or not an ad was ready.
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

        // Rows come from the outer count and columns from the length of row 0, so every row is
        // expected to match that length.
        numberOfRows = challengeNumbers.Count;
        numberOfColumns = challengeNumbers[0].Count;

        // Centres of the left column and the top row, chosen so the grid is centred on the origin:
        // for 4 columns, (4 + 3*0.05 - 1)/-2 = -1.575, and with a 1.05 step the centres fall at
        // -1.575, -0.525, 0.525 and 1.575.
        startPosX = (numberOfColumns + (numberOfColumns - 1) * offset - 1) / -2;
        startPosY = (numberOfRows + (numberOfRows - 1) * offset - 1) / 2;

        currentLevel = numOfLevel;
        numbers = challengeNumbers;
        numberOfRows = numbers.Count;
        numberOfColumns = numbers[0].Count;

        // The cubes must exist before CheckForErrors, which reads their labels; a layout that
        // already starts in solved order goes straight to completion.
        InitialiseNumbers();
        CheckForErrors();

        SetupCameraSize();

    }

    public void SetupCameraSize()
    {
        float puzzleWidth = (numberOfColumns + (numberOfColumns - 1) * offset);
        float puzzleHeight = (numberOfRows + (numberOfRows - 1) * offset);

        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        float screenRatio = screenWidth / screenHeight;

        float camSize;

        // Wide grids are fitted by width, where half the width divided by the screen aspect gives
        // the orthographic half-height. A 4x4 grid is 4.15 units wide, so on a 1080x1920 screen
        // the result is 4.15/2/0.5625 ≈ 3.69. Narrower grids are fitted by height instead.
        if (puzzleWidth / puzzleHeight > 0.65789473f)
        {
            camSize = puzzleWidth / 2f / screenRatio;
        }
        else
        {
            camSize = puzzleHeight / 1.52f;
        }

        Camera.main.orthographicSize = camSize;
    }

    /// <summary>
    /// Destroys every cube, but Puzzle keeps the destroyed references until InitialiseNumbers
    /// replaces the list.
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
        Puzzle = new List<List<GameObject>>();

        for (int i = 0; i < numberOfRows; i++)
        {
            List<GameObject> temp = new List<GameObject>();
            for (int j = 0; j < numberOfColumns; j++)
            {

                // Column j moves right and row i moves down from the start position in steps of 1
                // + offset; SetNumbers uses the same formula, so after it runs each cube sits at
                // the slot it holds in Puzzle.
                GameObject cube = Instantiate(cubeWithNumbersPref, new Vector3(startPosX + (j + j * offset), startPosY - (i + i * offset), 0), Quaternion.identity);
                cube.transform.eulerAngles = new Vector3(90, 0);
                // The label text is the number the cube carries, and CheckForErrors compares
                // against it.
                cube.transform.GetComponentInChildren<TextMeshPro>().text = numbers[i][j].ToString();

                temp.Add(cube);

            }
            Puzzle.Add(temp);
        }
    }



    void Update()
    {
        // The flags are cleared at the start of every frame, so other scripts see a swipe only
        // during the frame in which it was set.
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

        // Only the first touch is used, and its begin or end overrides the mouse state set above
        // in the same frame.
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

        // The ray follows the mouse position, and only on the frame the button goes down is the
        // hit cube stored and its grid indices searched for.
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit))
        {
            GameObject hitted = hit.collider.transform.gameObject;

            if (Input.GetMouseButtonDown(0))
            {
                clickedPuzzlePiece = hitted;

                for (int i = 0; i < Puzzle.Count; i++)
                {

                    for (int j = 0; j < Puzzle[i].Count; j++)
                    {
                        // Each cube appears once in the grid, so at most one match sets xx and yy;
                        // a hit on anything else leaves them unchanged.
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
        if(mainSwitch)
        {
            
            // A drag longer than 100 pixels counts as one swipe, and the larger axis picks the
            // direction: a drag of (-150, 80) is a left swipe.
            if (!stopMoving && swipeDelta.magnitude > 100)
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

                numberOfPlayerMoves++;
                stopMoving = true;
                // Clearing the drag stops the same held drag from producing a second swipe; the
                // player must press again once the one-second lock ends.
                Reset();
                StartCoroutine(StartmovingAfterSecond());
            }

        }

    }

    IEnumerator StartmovingAfterSecond()
    {
        yield return new WaitForSeconds(1);
        stopMoving = false;
    }

    public bool SwipeLeft
    { get { return swipeLeft; } }
    public bool SwipeRight
    { get { return swipeRight; } }
    public bool SwipeUp
    { get { return swipeUp; } }
    public bool SwipeDown
    { get { return swipeDown; } }
    /// <summary>
    /// X is the row index and Y the column index of the last pressed cube, not screen axes.
    /// </summary>
    public int X
    { get { return xx; } }
    public int Y
    { get { return yy; } }
    /// <summary>
    /// Returns the live grid itself, and the worker assigns into it to reorder cubes.
    /// </summary>
    public List<List<GameObject>> PuzzleGet
    {
        get { return Puzzle; }
    }

    /// <summary>
    /// Moves each cube to the world position of its current slot, which snaps cubes into place
    /// after the worker reorders the lists.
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
    /// Rotates one row of the int layout left by one, with wraparound: [1,2,3] becomes [2,3,1].
    /// </summary>
    public void moveLeft(int row)
    {
        List<int> temp = new List<int>();
        for (int i = 0; i < numberOfColumns; i++) temp.Add(numbers[row][(i + 1) % numberOfColumns]);

        numbers[row] = temp;
    }
    /// <summary>
    /// Index i takes the value from i-1, with -1 wrapped to the last column: [1,2,3] becomes
    /// [3,1,2].
    /// </summary>
    public void moveRight(int row)
    {
        List<int> temp = new List<int>();

        for (int i = 0; i < numberOfColumns; i++)
        {
            int pom = i - 1;
            if (pom < 0) pom += numberOfColumns;
            temp.Add(numbers[row][pom]);
        }

        numbers[row] = temp;
    }
    /// <summary>
    /// Shifts a column down one place and wraps the bottom value to the top, since row 0 is drawn
    /// highest. All values are gathered before any is written back, so none is overwritten before
    /// it is read.
    /// </summary>
    public void moveDown(int column)
    {
        List<int> temp = new List<int>();
        for (int i = 0; i < numberOfRows; i++)
        {
            int pom = i - 1;
            if (pom < 0) pom += numberOfRows;
            temp.Add(numbers[pom][column]);
        }
        for (int i = 0; i < numberOfRows; i++)
        {
            numbers[i][column] = temp[i];
        }
    }
    public void moveUp(int column)
    {
        List<int> temp = new List<int>();
        for (int i = 0; i < numberOfRows; i++)
        {
            temp.Add(numbers[(i + 1) % numberOfRows][column]);
        }
        for (int i = 0; i < numberOfRows; i++)
        {
            numbers[i][column] = temp[i];
        }
    }

    public void CheckForErrors()
    {
        bool goodPuzzle = true;
        for (int i = 0; i < numberOfRows; i++)
        {
            for (int j = 0; j < numberOfColumns; j++)
            {
                // A slot is correct when its cube's label equals its row-major position counted
                // from 1; in a 3x3 grid, slot (1,2) needs 6. Correct cubes turn green and the rest
                // white, and any wrong cube blocks completion.
                if ((i * numberOfColumns + j + 1).ToString() == Puzzle[i][j].GetComponentInChildren<TextMeshPro>().text)
                {
                    Puzzle[i][j].GetComponent<Renderer>().material.color = Color.green;
                }
                else
                {
                    Puzzle[i][j].GetComponent<Renderer>().material.color = Color.white;
                    goodPuzzle = false;
                }
            }
        }

        if (goodPuzzle)
        {

            // The global totals are loaded first so the changes below apply to the saved values.
            // If loading fails, scoreGameData keeps its previous value, and SaveScoreAndStars
            // writes nothing while that value is null.
            LoadScoreAndStars();

            // currentLevel counts from 1 while the saver's arrays are indexed from 0; the scene
            // needs an object named LevelManager that carries ChallengesGameSaver.
            int needMoves = GameObject.Find("LevelManager").GetComponent<ChallengesGameSaver>().challengeLevelsMoves[currentLevel - 1];
            int playerMoves = GameObject.Find("LevelManager").GetComponent<ChallengesGameSaver>().challengeLevelsPlayerMoves[currentLevel - 1];

            // Score is 100 × need × need/moves: with 10 required moves, 10 moves gives 1000 and 12
            // moves gives 833 after truncation.
            currentScore = (int)(100 * needMoves * (needMoves / (float)numberOfPlayerMoves));

            int newStars;

            // With 10 required moves, 10 moves earns 3 stars, 29 earns 2, and 30 or more earns 1.
            if (needMoves >= numberOfPlayerMoves)
            {
                newStars = 3;
            }
            else if (numberOfPlayerMoves > needMoves && numberOfPlayerMoves < 3 * needMoves)
            {
                newStars = 2;
            }
            else
            {
                newStars = 1;
            }

            bestScore = GameObject.Find("LevelManager").GetComponent<ChallengesGameSaver>().challengeLevelsBestScore[currentLevel - 1];

            // The global score grows only by the improvement over this level's best, so a replay
            // adds only the difference.
            if (bestScore < currentScore)
            {
                globalScore = globalScore - bestScore + currentScore;
                bestScore = currentScore;
            }

            ScoreText.text = "Score: " + currentScore;
            BestScoreText.text = "Best Score: " + bestScore;

            InGameUIHolder.SetActive(false);
            PuzzleCompletedHolder.SetActive(true);
            int oldStars = GameObject.Find("LevelManager").GetComponent<ChallengesGameSaver>().challengeLevelsStars[currentLevel - 1];

            // Stars likewise only rise, and the kept value is both shown and saved.
            if (oldStars < newStars)
            {
                globalStars = globalStars - oldStars + newStars;
                PuzzleCompletedHolder.GetComponent<PuzzleCompleteHolderScript>().SetStars(newStars);
            }
            else
            {
                PuzzleCompletedHolder.GetComponent<PuzzleCompleteHolderScript>().SetStars(oldStars);
                newStars = oldStars;
            }

            // -1 marks a level with no recorded run; otherwise the fewest moves so far is kept.
            if (playerMoves == -1 || playerMoves > numberOfPlayerMoves)
            {
                playerMoves = numberOfPlayerMoves;
            }


            GameObject.Find("LevelManager").GetComponent<ChallengesGameSaver>().Save(currentLevel - 1, newStars, playerMoves, bestScore);


            // completedPuzzles rises by one only when the finished level lies beyond its current
            // count, so replaying earlier levels leaves it unchanged.
            if (currentLevel > completedPuzzles)
            {
                completedPuzzles++;
            }

            GameObject.Find("LevelManager").GetComponent<ChallengesLevelManager>().RefreshLevelList();

            SaveScoreAndStars();
            // The int overload of Random.Range excludes the upper bound, so the index is always
            // inside KindWords.
            int pozicija = UnityEngine.Random.Range(0, KindWords.Count);

            KindWord.GetComponent<Text>().text = KindWords[pozicija];

            // Swipes stay off until ShowPuzzleCompleted ends; the move count resets for the next
            // level.
            mainSwitch = false;

            StartCoroutine(ShowPuzzleCompleted());
            numberOfPlayerMoves = 0;
        }
    }

    IEnumerator ShowPuzzleCompleted()
    {
        yield return new WaitForSeconds(1);
        HideCubes();
        Sakriji.SetActive(true);
        defaultPanelHolder.Play("PuzzleCompletedFadeinAnim");
        yield return new WaitForSeconds(1);

        KindWord.GetComponent<Animator>().Play("TextAnimation");

        ScoreText.GetComponent<Animator>().Play("TextAnimation");
        BestScoreText.GetComponent<Animator>().Play("TextAnimation");

        // A second persistent counter offers the double-score ad button on the 1st, 4th, 7th and
        // later completions (values 0, 3, 6, and so on) when an ad is ready.
        int brZaDuplanje = PlayerPrefs.GetInt("nagrada");
        if (brZaDuplanje % 3 == 0)
        {
            if (Advertisement.IsReady())
            {
                ShowAdsButton();
            }
        }
        brZaDuplanje++;
        PlayerPrefs.SetInt("nagrada", brZaDuplanje);

        mainSwitch = true;

        // Deactivating this object comes last, because it stops this component's Update and its
        // running coroutines.
        gameObject.SetActive(false);
        nextretrymenuButtonStop = false;
    }

    public void ShowAdsButton()
    {
        adsButton.SetActive(true);
    }

    /// <summary>
    /// Does nothing when no ad is ready; otherwise HandleAdResult runs when the rewarded video
    /// closes.
    /// </summary>
    public void DoubleScore()
    {
        if (Advertisement.IsReady())
        {
            var opciones = new ShowOptions { resultCallback = HandleAdResult };
            Advertisement.Show("rewardedVideo", opciones);
        }
    }

    private void HandleAdResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("radi");
                // The doubled score (833 becomes 1666) replaces the best only when higher, and the
                // global score changes by the same difference as in CheckForErrors. The
                // two-argument Save stores only the best score.
                int current = currentScore * 2;

                if (current > bestScore)
                {
                    globalScore = globalScore - bestScore + current;
                    bestScore = current;
                    GameObject.Find("LevelManager").GetComponent<ChallengesGameSaver>().Save(currentLevel - 1, bestScore);
                }

                ScoreText.text = "Score: " + current;
                BestScoreText.text = "Best Score: " + bestScore;

                SaveScoreAndStars();

                adsButton.SetActive(false);
                break;

            // A skipped or failed ad only hides the button and leaves the scores unchanged.
            case ShowResult.Skipped:
                Debug.Log("Preskocio");
                adsButton.SetActive(false);
                break;

            case ShowResult.Failed:
                Debug.Log("Faillllll");
                adsButton.SetActive(false);
                break;
        }
    }

    void SaveScoreAndStars()
    {
        System.IO.FileStream file = null;
        try
        {
            var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // Writes only when an earlier LoadScoreAndStars produced data. File.Create replaces
            // any existing file, and errors are logged and otherwise ignored.
            if (scoreGameData != null)
            {
                file = System.IO.File.Create(Application.persistentDataPath + "/ScoreGameData.dat");
                scoreGameData.Score = globalScore;
                scoreGameData.Stars = globalStars;
                scoreGameData.ChallengesPuzzle = completedPuzzles;
                bf.Serialize(file, scoreGameData);
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        finally
        {
            if (file != null)
                file.Close();
        }
    }

    void LoadScoreAndStars()
    {
        System.IO.FileStream file = null;

        try
        {
            var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // A missing file makes FileMode.Open throw; the exception is logged and the totals
            // keep their previous values.
            file = System.IO.File.Open(Application.persistentDataPath + "/ScoreGameData.dat", System.IO.FileMode.Open);
            scoreGameData = (ScoreGameData)bf.Deserialize(file);
            //Save data to variables
            if (scoreGameData != null)
            {

                globalScore = scoreGameData.Score;
                globalStars = scoreGameData.Stars;
                completedPuzzles = scoreGameData.ChallengesPuzzle;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        finally
        {
            if (file != null)
                file.Close();
        }
    }

    void Reset()
    {
        startTouch = swipeDelta = Vector2.zero;
        isDraging = false;
    }

    /// <summary>
    /// Deactivates every cube without destroying it; ShowCubes reverses this.
    /// </summary>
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

    public void BackButtonScene()
    {
        AudioManager.instance.Play("MainClick");
        // Loads the scene three build indices before the current one, so the build order must keep
        // that scene at that distance.
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex - 3);
    }

}
