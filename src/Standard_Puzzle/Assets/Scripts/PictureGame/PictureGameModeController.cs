/*
 * Runs a picture puzzle in which whole rows and columns slide with wrap-around. A picture is cut
 * into a square grid of sprites, a grid of piece ids is scrambled using only wrapping row and
 * column shifts, and one cube per cell is spawned showing its piece. Update turns a press on a
 * cube into a selected row and column (X, Y), and a long enough drag into a one-frame swipe flag.
 * PictureGameModeWorker reads that flag, shifts the cubes, then calls SetNumbers and
 * CheckForErrors. ActivateLevel and InitialiseYourPicture fill pictureSprites and the grid size
 * before calling InitialiseLevel, which builds the board from them. When every cell shows its own
 * piece, CheckForErrors scores the level, records it through PicturePuzzleGameSaver and
 * ScoreGameData.dat, and plays the completion sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class PictureGameModeController : MonoBehaviour
{

    /// <summary>
    /// Update sets these for a taken swipe and clears them at the start of its next run, so readers
    /// see each swipe during at most one frame.
    /// </summary>
    private bool swipeLeft, swipeRight, swipeUp, swipeDown;
    private bool isDraging;
    private Vector2 startTouch, swipeDelta;

    /// <summary>
    /// Row (xx) and column (yy) of the cube last pressed; they keep their old values when a press
    /// hits something that is not in Puzzle.
    /// </summary>
    private int xx, yy;

    public GameObject cubeWithPicturePref;

    public List<Sprite> pictureSprites;
    public int numberOfRows;
    public int numberOfColumns;

    /// <summary>
    /// Cube objects by row, then column; the cube in Puzzle[i][j] is drawn at grid cell (i, j), and
    /// the worker reorders these lists on each swipe.
    /// </summary>
    private List<List<GameObject>> Puzzle = new List<List<GameObject>>();
    /// <summary>
    /// Piece ids from 1 to rows*columns; numbers[i][j] names which slice of pictureSprites the cell
    /// shows, and after setup only RandomiseNumbers and the move methods below change it, never the
    /// player's swipes.
    /// </summary>
    private List<List<int>> numbers = new List<List<int>>();
    /// <summary>
    /// Gap in world units between neighbouring cubes, each cube taking one unit.
    /// </summary>
    private float offset = 0.05f;
    private float startPosX = -2; //Left    
    private float startPosY = 2; // Top
    private GameObject clickedPuzzlePiece;

    private int currentLevel;
    private int currentLevelDifficulty;
    private int currentScore;
    private int bestScore;
    private int numberOfMoves;
    public Text ScoreText;
    public Text BestScoreText;
    /// <summary>
    /// Cleared while the completion sequence runs so no swipe is taken; ShowPuzzleCompleted sets it
    /// back.
    /// </summary>
    private bool mainSwitch = true;
    public GameObject PuzzleCompletedHolder;
    public GameObject InGameUIHolder;

    //For saving score
    private int globalScore;
    /// <summary>
    /// Totals mirrored from ScoreGameData.dat; LoadScoreAndStars refreshes them before they are
    /// changed, and SaveScoreAndStars writes them back.
    /// </summary>
    private int globalStars;
    private int completedPuzzles;
    private int yourPicWins;
    /// <summary>
    /// Stays null until a load succeeds, and while it is null SaveScoreAndStars writes nothing.
    /// </summary>
    private ScoreGameData scoreGameData;


    //FOR YOUR PICTURE REWARD
    private bool yourPicMode = false;
    /// <summary>
    /// Lets yourPicWins grow once per custom-picture board even though CheckForErrors runs after
    /// every move; setup and Shuffle re-arm it.
    /// </summary>
    private bool justOnce = true;


    public Animator defaultPanelHolder;
    public GameObject KindWord;
    public List<string> KindWords;
    public GameObject PerviewImageHolder;
    public GameObject perviewButton;

    /// <summary>
    /// Raised by PictureGameModeWorker for the second each move takes to play out.
    /// </summary>
    [HideInInspector]
    public bool backButtonStop = false;
    /// <summary>
    /// Cleared at the end of ShowPuzzleCompleted.
    /// </summary>
    [HideInInspector]
    public bool nextretrymenuButtonStop = true;
    /// <summary>
    /// Blocks new swipes for one second after each taken swipe; StartmovingAfterSecond lifts it.
    /// </summary>
    bool stopMoving = false;

    //Sakriji
    public GameObject Sakriji;

    public GameObject adsButton;

    private void Start()
    {
        currentScore = 0;
        numberOfMoves = 0;
        yourPicMode = false;
    }

    public void InitialiseLevel()
    {
        numberOfMoves = 0;
        // Centres the grid on the origin: with 3 columns and offset 0.05, (3 + 2*0.05 - 1) / -2 =
        // -1.05, so cube centres land at -1.05, 0 and 1.05; startPosY does the same for rows, with
        // the top row positive.
        startPosX = (numberOfColumns + ((numberOfColumns - 1) * offset) - 1) / -2;
        startPosY = (numberOfRows + ((numberOfRows - 1) * offset) - 1) / 2;

        // Order matters: InitialisePictures rebuilds Puzzle, CheckForErrors needs it to colour the
        // cubes, and SetupCameraSize reads the same grid size.
        InitialisePictures();
        CheckForErrors();
        SetupCameraSize();
    }

    public void SetupCameraSize()
    {
        float col = numberOfColumns + ((numberOfColumns - 1) * offset);
        float row = numberOfRows + ((numberOfRows - 1) * offset);

        float screenHeight = Screen.height;
        float screenWidth = Screen.width;

        // Grids wider than 2.5:3.8 are fitted to the screen width, taller ones to a fixed height;
        // square grids (ratio 1) take the width branch.
        float metric = col/row;
        float size;

        if (metric > 2.5f / 3.8f)
        {
            // Orthographic size is half the visible height, so visible width is 2 * size * aspect;
            // for a 3x3 grid col is 3.1, and on a 1080x1920 screen size = 1.55 / 0.5625 ≈ 2.76,
            // making the visible width exactly 3.1 units.
            size = (col / 2) / (screenWidth / screenHeight);
        }
        else
        {
            size = row / 1.52f;
        }

        Camera.main.orthographicSize = size;

    }

    internal void ActivateLevel(int clickedLevel, int difficulty)
    {
        // A PlayerPrefs counter of started games; the video ad shows when it reads 5, 11, 17 and
        // so on, that is on every sixth start, if an ad is ready, and the count rises either way.
        int odgledano = PlayerPrefs.GetInt("game");
        if(odgledano%6 == 5 && Advertisement.IsReady())
        {
            Advertisement.Show("video");
        }

        odgledano++;

        PlayerPrefs.SetInt("game", odgledano);

        pictureSprites = new List<Sprite>();
        yourPicMode = false;

        // currentLevel keeps this number, and the saver arrays are indexed with currentLevel - 1,
        // so level 1 is index 0.
        Texture2D img = Resources.Load<Texture2D>("Sprites/Img" + (clickedLevel));

       PerviewImageHolder.GetComponent<Image>().sprite = Sprite.Create(img, new Rect(0.0f, 0.0f, img.width, img.height), new Vector2(0.5f, 0.5f));

        // Difficulty 1, 2 and 3 cut the picture into 3x3, 4x4 and 5x5 pieces, each with its own
        // pixels-per-unit value.
        int newDiff = difficulty + 2;
        float pixelParUnit = 100f;
        if (difficulty == 2)
            pixelParUnit = 75.29411f;
        if (difficulty == 3)
            pixelParUnit = 60f;

        for (int i = 0; i < newDiff; i++)
        { 
            for(int j = 0; j < newDiff; j++)
            {
                // Texture rects start at the bottom left, so row i is cut from y = height - (i +
                // 1) * height / n, which keeps row 0 at the top of the picture; with a 300-pixel
                // image and n = 3, row 0 starts at y = 200. Adding row by row puts piece (i, j) at
                // index i * n + j, which is id numbers[i][j] - 1.
                pictureSprites.Add(Sprite.Create(img, new Rect(j * img.width / newDiff, img.height - (i + 1) * img.height / newDiff, img.width / newDiff, img.height / newDiff), new Vector2(0.5f, 0.5f), pixelParUnit));
            }
        }
        
        currentLevel = clickedLevel;
        currentLevelDifficulty = difficulty;
        // The grid size set here has to equal difficulty + 2, the count used for slicing above.
        if (difficulty == 1)
        {
            numberOfColumns = 3;
            numberOfRows = 3;
        }
        if (difficulty == 2)
        {
            numberOfColumns = 4;
            numberOfRows = 4;
        }
        if (difficulty == 3)
        {
            numberOfColumns = 5;
            numberOfRows = 5;
        }

        InitialiseLevel();

    }

    internal void InitialiseYourPicture(Texture2D slika)
    {
        // Same every-sixth-start ad counter as in ActivateLevel.
        int odgledano = PlayerPrefs.GetInt("game");
        if (odgledano % 6 == 5 && Advertisement.IsReady())
        {
            Advertisement.Show("video");
        }

        odgledano++;

        PlayerPrefs.SetInt("game", odgledano);

        pictureSprites = new List<Sprite>();
        // Re-arms the one-time yourPicWins count for this new board.
        justOnce = true;
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                // A fixed 3x3 cut whose pixels-per-unit scales with the texture width, so each
                // piece is 1.7 units wide at any resolution: a 300-pixel picture gives 100-pixel
                // pieces at about 58.8 pixels per unit.
                pictureSprites.Add(Sprite.Create(slika, new Rect(j * slika.width / 3, slika.width - (i + 1) * slika.width / 3, slika.width / 3, slika.width / 3), new Vector2(0.5f, 0.5f), (slika.width/3)/1.7f));
            }
        }

        numberOfColumns = 3;
        numberOfRows = 3;

        // In this mode CheckForErrors skips scoring and level progress and records only
        // yourPicWins.
        yourPicMode = true;

        InitialiseLevel();

    }

    /// <summary>
    /// Destroys the cubes but leaves the Puzzle lists holding the destroyed references until
    /// InitialisePictures replaces them.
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

    public void InitialisePictures()
    {
        // Starts from the solved grid before scrambling; 3x3 gives rows 1 2 3, 4 5 6, 7 8 9.
        numbers = new List<List<int>>();

        for (int i = 0; i < numberOfRows; i++)
        {
            List<int> numbersRow = new List<int>();

            for (int j = 0; j < numberOfColumns; j++)
            {
                int value = i * numberOfColumns + j + 1;
                numbersRow.Add(value);
            }

            numbers.Add(numbersRow);
        }

        RandomiseNumbers();

        Puzzle = new List<List<GameObject>>();

        for (int i = 0; i < numberOfRows; i++)
        {
            List<GameObject> PuzzleRow = new List<GameObject>();

            for (int j = 0; j < numberOfColumns; j++)
            {
                // Cell (i, j) sits j steps right and i steps down from the top-left start, each
                // step one unit plus the offset gap.
                GameObject cube = Instantiate(cubeWithPicturePref, new Vector3(startPosX + (1 * j + (j * offset)), startPosY - (1 * i + (i * offset)), 0), Quaternion.identity);
                cube.transform.eulerAngles = new Vector3(90, 0);

                // The cube shows the slice named by numbers[i][j], not its own cell's slice, which
                // is what makes the board start scrambled.
                cube.transform.GetComponentInChildren<SpriteRenderer>().sprite = pictureSprites[numbers[i][j] - 1];

                PuzzleRow.Add(cube);

            }
            Puzzle.Add(PuzzleRow);
        }

    }


    public void RandomiseNumbers()
    {
        int betterTester = 0;
     
        // Scrambles only with the same wrapping row and column shifts the player can make, so the
        // board can be solved by undoing them; a 3x3 grid gets 3 * 3 * 5 = 45 random shifts.
        int movesPerPiece = 5;
        for (int i = 0; i < numberOfRows * numberOfColumns * movesPerPiece; i++)
        {
            int left_right_Random = UnityEngine.Random.Range(0, 2);

            if (left_right_Random == 1)
            {
                int randomRow = UnityEngine.Random.Range(0, numberOfRows);
                int randomDirection = UnityEngine.Random.Range(0, 2);
                if (randomDirection == 1)
                {
                    moveRight(randomRow);
                }
                else
                {
                    moveLeft(randomRow);
                }
            }
            else
            {
                int randomColumn = UnityEngine.Random.Range(0, numberOfColumns);
                int randomDirection = UnityEngine.Random.Range(0, 2);
                if (randomDirection == 1)
                {
                    moveUp(randomColumn);
                }
                else
                {
                    moveDown(randomColumn);
                }
            }
        }

        // Counts cells that already hold their own id.
        for(int i = 0; i<numberOfRows; i++)
        {
            for(int j = 0; j < numberOfColumns; j++)
            {
                if (numbers[i][j] == (i * numberOfColumns + j + 1))
                    betterTester++;
            }
        }
        // Too many pieces in place trigger another full round, continuing from the current
        // scramble. With integer division the limit for 3x3 is 9 / 2 - 1 = 3, so 4 or more correct
        // cells reshuffle; for 4x4 it takes 8 or more.
        if(betterTester > (numberOfRows*numberOfColumns/2-1))
            RandomiseNumbers();
    }

    private void Update()
    {
        //Check for Input
        swipeLeft = swipeRight = swipeUp = swipeDown = false;

        #region Standalone Inputs
        // Mouse and touch both start a drag at the press point; a release ends it and clears the
        // stored start.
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
        #endregion

        #region Mobile Input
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
        #endregion

        //Calculate distance
        swipeDelta = Vector2.zero;
        if (isDraging)
        {
            // Touch is measured ahead of the mouse when both are present.
            if (Input.touches.Length > 0)
            {
                swipeDelta = Input.touches[0].position - startTouch;
            }
            else if (Input.GetMouseButton(0))
            {
                swipeDelta = (Vector2)Input.mousePosition - startTouch;
            }
        }

        // The ray uses the mouse position, and only a press frame records which cube was hit.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            GameObject clikedGameObject = hit.collider.transform.gameObject;

            if (Input.GetMouseButtonDown(0))
            {
                clickedPuzzlePiece = clikedGameObject;
                // break only leaves the inner loop; the outer loop keeps going, but no other cell
                // can match, since each cube sits in one slot.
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

        //get direction
        const float minSwipeDistance = 100;
        // Only one direction is set per swipe, and the larger axis wins: a drag of (-150, 40)
        // pixels is a left swipe and (30, -120) a down swipe, since screen y grows upward.
        if (mainSwitch)
        {
            if (!stopMoving && swipeDelta.magnitude > minSwipeDistance)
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
                // Every taken swipe counts as a move for the score. Resetting the drag keeps a
                // held finger from firing again, and stopMoving locks swipes for one second while
                // the worker animates.
                numberOfMoves++;
                stopMoving = true;
                Reset();
                StartCoroutine(StartmovingAfterSecond());
            }
        }
    }

    IEnumerator StartmovingAfterSecond()
    {
        yield return new WaitForSeconds(1.0f);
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
    /// X is the selected row index and Y the selected column index.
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
    /// Returns the live list itself, so the worker's edits to it change this board.
    /// </summary>
    public List<List<GameObject>> PuzzleGet
    {
        get { return Puzzle; }
    }

    /// <summary>
    /// Moves every cube to the world position of the list slot it now occupies; the worker calls it
    /// after reordering Puzzle so the cubes land in their new cells.
    /// </summary>
    public void SetNumbers()
    {
        for (int i = 0; i < numberOfRows; i++)
        {
            for (int j = 0; j < numberOfColumns; j++)
            {
                Puzzle[i][j].transform.position = new Vector3(startPosX + (1 * j + (j * offset)), startPosY - (1 * i + (i * offset)), 0);
            }
        }
    }

    /// <summary>
    /// Each cell takes the id to its right, wrapping: row 1 2 3 becomes 2 3 1. These shifts act on
    /// numbers only, never on the cubes.
    /// </summary>
    public void moveLeft(int row)
    {
        List<int> helpNum = new List<int>();
        for (int i = 0; i < numberOfColumns; i++)
        {
            helpNum.Add(numbers[row][(i + 1) % numberOfColumns]);
        }
        numbers[row] = helpNum;
    }

    /// <summary>
    /// Each cell takes the id to its left, wrapping: 1 2 3 becomes 3 1 2.
    /// </summary>
    public void moveRight(int row)
    {
        List<int> helpNum = new List<int>();
        for (int i = 0; i < numberOfColumns; i++)
        {
            
            int n = i - 1;
            if(n < 0)
            {
                n = n + numberOfColumns;
            }
            helpNum.Add(numbers[row][n]);
        }
        numbers[row] = helpNum;
    }

    /// <summary>
    /// Each cell takes the id above it, so the bottom id wraps to the top: column 1 4 7 becomes 7 1
    /// 4.
    /// </summary>
    public void moveDown(int column)
    {
        List<int> helpNum = new List<int>();

        for (int i = 0; i < numberOfRows; i++)
        {
            int n = i - 1;
            if (n < 0)
            {
                n = n + numberOfRows;
            }
            helpNum.Add(numbers[n][column]);
        }

        for (int i = 0; i < numberOfRows; i++)
        {
            numbers[i][column] = helpNum[i];
        }
    }

    /// <summary>
    /// Each cell takes the id below it, so the top id wraps to the bottom: 1 4 7 becomes 4 7 1.
    /// </summary>
    public void moveUp(int column)
    {
        List<int> helpNum = new List<int>();

        for (int i = 0; i < numberOfRows; i++)
        {
            helpNum.Add(numbers[(i + 1) % numberOfRows][column]);
        }

        for (int i = 0; i < numberOfRows; i++)
        {
            numbers[i][column] = helpNum[i];
        }
    }

    public void Shuffle()
    {
        StartCoroutine(ShuffleAnim());
    }

    private IEnumerator ShuffleAnim()
    {
        AudioManager.instance.Play("MainClick");

        numberOfMoves = 0;
        // Scrambles numbers further from the last scramble rather than from the board on screen;
        // the sprites are reassigned from numbers below, so the board ends up matching it.
        RandomiseNumbers();
        for (int i = 0; i < numberOfRows; i++)
        {
            for (int j = 0; j < numberOfColumns; j++)
            {
                // Each cube plays one of four rotation animations, picked at random.
                int randomInt = UnityEngine.Random.Range(0, 4);
                if (randomInt == 0)
                {
                    Puzzle[i][j].GetComponent<Animator>().Play("RotateUp");
                }
                if (randomInt == 1)
                {
                    Puzzle[i][j].GetComponent<Animator>().Play("RotateLeft");
                }
                if (randomInt == 2)
                {
                    Puzzle[i][j].GetComponent<Animator>().Play("RotateRight");
                }
                if (randomInt == 3)
                {
                    Puzzle[i][j].GetComponent<Animator>().Play("RotateDown");
                }              
            }
        }
        justOnce = true;
        // The sprites are swapped half a second in, while the animations play, and CheckForErrors
        // then recolours the new board.
        yield return new WaitForSeconds(0.5f);
        SetPicturesOnPuzzlePieces();
        CheckForErrors();

    }

    private void SetPicturesOnPuzzlePieces()
    {
        for (int i = 0; i < numberOfRows; i++)
        {
            for (int j = 0; j < numberOfColumns; j++)
            {               
                    Puzzle[i][j].transform.GetComponentInChildren<SpriteRenderer>().sprite = pictureSprites[numbers[i][j] - 1];
                
            }
        }
    }

    public void CheckForErrors()
    {
        bool puzzleComplete = true;

        for (int i = 0; i < numberOfRows; i++)
        {
            for (int j = 0; j < numberOfColumns; j++)
            {
                int value = i * numberOfColumns + j + 1;
                // A cell counts as correct when its cube shows the very sprite object cut for that
                // cell; correct cells turn green, the rest white.
                if (pictureSprites[value - 1] == Puzzle[i][j].GetComponentInChildren<SpriteRenderer>().sprite)
                {
                    Puzzle[i][j].GetComponent<Renderer>().material.color = Color.green;
                }
                else
                {
                    Puzzle[i][j].GetComponent<Renderer>().material.color = Color.white;
                    puzzleComplete = false;
                }
                    
            }
        }

        if (puzzleComplete)
        {
            // Totals are reloaded first, so this completion's changes apply to what is stored.
            LoadScoreAndStars();
            if(!yourPicMode)
            {
                // Fewer moves give more points, with integer division: at difficulty 1, 12 moves
                // score 200 + 1000 / 12 = 283, and a single move scores 1200.
                if (currentLevelDifficulty == 1)
                    currentScore = 200 + (1000 / numberOfMoves);

                if (currentLevelDifficulty == 2)
                    currentScore = 600 + (7000 / numberOfMoves);

                if (currentLevelDifficulty == 3)
                    currentScore = 1200 + (12000 / numberOfMoves);

                numberOfMoves = 0;

                bestScore = GameObject.Find("LevelManager").GetComponent<PicturePuzzleGameSaver>().picturePuzzleLevelsBestScore[currentLevel - 1];

                if (bestScore < currentScore)
                {
                    // The global score holds the sum of best scores, so only the gain is added:
                    // with an old best of 283 and a new score of 400, it rises by 117.
                    globalScore = globalScore - bestScore + currentScore;
                    bestScore = currentScore;
                }

                ScoreText.text = "Score: " + currentScore;
                BestScoreText.text = "Best Score: " + bestScore;

                InGameUIHolder.SetActive(false);
                PuzzleCompletedHolder.SetActive(true);

                int oldNumberOfStars = GameObject.Find("LevelManager").GetComponent<PicturePuzzleGameSaver>().picturePuzzleLevelsStars[currentLevel - 1];

                // Stars equal the difficulty and only go up; the global star count gains the
                // difference.
                if (oldNumberOfStars < currentLevelDifficulty)
                {
                    globalStars = globalStars - oldNumberOfStars + currentLevelDifficulty;
                    PuzzleCompletedHolder.GetComponent<PuzzleCompleteHolderScript>().SetStars(currentLevelDifficulty);
                }
                else
                {
                    PuzzleCompletedHolder.GetComponent<PuzzleCompleteHolderScript>().SetStars(oldNumberOfStars);
                }

                // Save stores the difficulty as stars, keeps the higher score and unlocks the next
                // level.
                GameObject.Find("LevelManager").GetComponent<PicturePuzzleGameSaver>().Save(currentLevel - 1, currentLevelDifficulty, currentScore);


                // completedPuzzles goes up by one when a level numbered above it is finished;
                // replaying lower levels leaves it unchanged.
                if (currentLevel > completedPuzzles)
                {
                    this.completedPuzzles++;
                }

                // Runs after Save so a newly unlocked level shows in the list.
                GameObject.Find("LevelManager").GetComponent<LevelManager>().RefreshLevelList();

                SaveScoreAndStars();

                int randomKindWord = UnityEngine.Random.Range(0, KindWords.Count);
                KindWord.GetComponent<Text>().text = KindWords[randomKindWord];

                ClosePerviewImage();

                mainSwitch = false;
               
                StartCoroutine(ShowPuzzleCompleted());

            }
            else
            {
                // CheckForErrors runs after every move, so justOnce keeps a solved custom board
                // from counting more than once.
                if(justOnce)
                {
                    yourPicWins++;
                    justOnce = false;
                }
                SaveScoreAndStars();
            }
        }
    }

    private IEnumerator ShowPuzzleCompleted()
    {
        // The one-second wait lets the last move and the green colouring show before the cubes
        // hide.
        yield return new WaitForSeconds(1.0f);
        HideCubes();
        Sakriji.SetActive(true);
        defaultPanelHolder.GetComponent<Animator>().Play("PuzzleCompletedFadeinAnim");

        yield return new WaitForSeconds(1f);
 
        KindWord.GetComponent<Animator>().Play("TextAnimation");
        ScoreText.GetComponent<Animator>().Play("TextAnimation");
        BestScoreText.GetComponent<Animator>().Play("TextAnimation");

        // The double-score ad button is offered when this counter reads 0, 3, 6 and so on, that is
        // on every third completion, if an ad is ready; the count rises each time.
        int brZaDuplanje = PlayerPrefs.GetInt("nagrada");

        if (brZaDuplanje % 3 == 0 && Advertisement.IsReady())
        {
            ShowAdsButton();
        }
        brZaDuplanje++;
        PlayerPrefs.SetInt("nagrada", brZaDuplanje);

        mainSwitch = true;
        // Deactivating this object stops its Update, so no swipes are read while the completion
        // panel is up.
        gameObject.SetActive(false);

        nextretrymenuButtonStop = false;
    }

    public void ShowAdsButton()
    {
        adsButton.SetActive(true);
    }

    /// <summary>
    /// Does nothing when no rewarded ad is ready; the outcome arrives in HandleAdResult.
    /// </summary>
    public void DoubleScore()
    {      
            if (Advertisement.IsReady())
            {
                Advertisement.Show("rewardedVideo", new ShowOptions
                {
                    resultCallback = HandleAdResult
                });
            }
        
    }

    private void HandleAdResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("radi");
                // Only a fully watched ad doubles the score, and the doubled value replaces the
                // best only when higher: a score of 283 with a best of 400 gives 566, so the best
                // and the global score rise by 166.
                int score = currentScore * 2;
                if (score > bestScore)
                {
                    globalScore = globalScore - bestScore + score;
                    bestScore = score;

                    GameObject.Find("LevelManager").GetComponent<PicturePuzzleGameSaver>().Save(currentLevel - 1, currentLevelDifficulty, bestScore);
                }
           
                ScoreText.text = "Score: " + score;
                BestScoreText.text = "Best Score: " + bestScore;

                SaveScoreAndStars();
                adsButton.SetActive(false);
                break;

            // Skipped or failed ads only hide the button, leaving the scores as they were.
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


    private void SaveScoreAndStars()
    {
        FileStream file = null;

        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            // Writes only after a successful LoadScoreAndStars, and File.Create replaces the whole
            // file.
            if (scoreGameData != null)
            {
                file = File.Create(Application.persistentDataPath + "/ScoreGameData.dat");
                scoreGameData.Score = globalScore;
                scoreGameData.Stars = globalStars;
                scoreGameData.PicturePuzzle = completedPuzzles;
                scoreGameData.YourPicWins = yourPicWins;
                bf.Serialize(file, scoreGameData);
            }

        }
        catch (Exception e)
        {
            // Failures are only logged; the totals in memory stay as they were.
            Debug.Log(e.Message);
        }
        finally
        {
            if (file != null) file.Close();
        }
    }

    #region Loading

    private void LoadScoreAndStars()
    {
        FileStream file = null;
        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            // An absent or unreadable file is caught and logged, leaving scoreGameData and the
            // totals unchanged.
            file = File.Open(Application.persistentDataPath + "/ScoreGameData.dat", FileMode.Open);
            scoreGameData = ((ScoreGameData)bf.Deserialize(file));

            if (scoreGameData != null)
            {
                globalScore = scoreGameData.Score;
                globalStars = scoreGameData.Stars;
                completedPuzzles = scoreGameData.PicturePuzzle;
                yourPicWins = scoreGameData.YourPicWins;
            }

        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
        finally
        {
            if (file != null) file.Close();
        }
    }

    #endregion

    /// <summary>
    /// Clears the drag, so a new press is needed before another swipe is measured.
    /// </summary>
    private void Reset()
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
    /// Shows the preview image and hides its button; ClosePerviewImage swaps them back.
    /// </summary>
    public void PerviewImageButton()
    {
        PerviewImageHolder.SetActive(true);
        perviewButton.SetActive(false);
    }

    public void ClosePerviewImage()
    {
        PerviewImageHolder.SetActive(false);
        perviewButton.SetActive(true);
    }
}
