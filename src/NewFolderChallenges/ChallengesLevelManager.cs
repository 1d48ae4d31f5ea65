/*
 * Runs the challenge-mode level select screen and switches between it and a running puzzle. Start
 * copies the level tables from ChallengesGameSaver and builds one button per level. The button
 * handlers then toggle LevelsHolder, InGameHolder and the gameManager object, and pass the chosen
 * level's number grid to ChallengesGameController. currentLevel is set when a level starts, and
 * the retry and next handlers reuse it as a 1-based level number. The menu, retry and next
 * handlers do nothing while the controller's nextretrymenuButtonStop flag is true, and each of
 * them sets that flag to true when it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class ChallengesLevelManager : MonoBehaviour
{

    public GameObject gameManager;
    [SerializeField]
    private ChallengesGameSaver challengesGameSaver;
    private bool[] challengesLevels;
    private int[] challengesStars;
    private List<int> challengesMoves;
    private int[] challengesPlayerMoves;
    /// <summary>
    /// One entry per level, each being the grid passed to ActivateLevel; its Count decides how many
    /// buttons FillList creates.
    /// </summary>
    private List<List<List<int>>> challengesLevelsNumbers;
    public GameObject puzzleCompletedHolder;
    private int currentLevel;

    public GameObject ChbuttonPref;
    public Transform Content;
    public List<Level> levelList;

    public GameObject LevelsHolder;
    public GameObject InGameHolder;
    private int clickedLevel;
    public GameObject contentWithLevels;
    public Text NumberOfMovesText;
    public GameObject KindWord;
    public Text ScoreText;
    public Text BestScoreText;


    private void Start()
    {
        GetLevels();
        FillList();
    }
    private void GetLevels()
    {
        // These are reference assignments, so the arrays and lists are shared with the saver.
        // Later in-place changes made there show up in RefreshLevelList, but an array newly
        // assigned on the saver would need GetLevels to run again.
        challengesLevels = challengesGameSaver.challengeLevels;
        challengesLevelsNumbers = challengesGameSaver.challengeLevelsNumbers;
        challengesMoves = challengesGameSaver.challengeLevelsMoves;
        challengesPlayerMoves = challengesGameSaver.challengeLevelsPlayerMoves;
        challengesStars = challengesGameSaver.challengeLevelsStars;
    }
    private void FillList()
    {
        // The loop runs over challengesLevelsNumbers, so challengesLevels and challengesStars must
        // have at least as many entries.
        for (int i = 0; i < challengesLevelsNumbers.Count; i++)
        {
            GameObject newButton = Instantiate(ChbuttonPref);

            ChallegnesLevelButton button = newButton.GetComponent<ChallegnesLevelButton>();
            // Buttons are named 1 to N, one more than the list index, and RefreshLevelList finds
            // them by this name.
            newButton.name = "" + (i+1);
            button.levelText.text = newButton.name;

            if (challengesLevels[i])
            {
                newButton.GetComponent<Button>().interactable = true;
                button.SetStars(challengesStars[i]);
                button.Lock.SetActive(false);
            }
            else
            {
                newButton.GetComponent<Button>().interactable = false;
                button.Lock.SetActive(true);
            }

            // Passing false for worldPositionStays keeps the prefab's local layout values under
            // the parent instead of preserving its world position.
            newButton.transform.SetParent(Content, false);

        }
    }
    public void RefreshLevelList()
    {
        // Each button is looked up by the name FillList gave it under contentWithLevels, so that
        // object must hold the generated buttons. Levels whose flag is false are skipped, so this
        // only unlocks buttons and never relocks them.
        for (int i = 0; i < challengesLevelsNumbers.Count; i++)
        {
            if (challengesLevels[i])
            {
                contentWithLevels.transform.Find((i+1).ToString()).GetComponent<ChallegnesLevelButton>().SetStars(challengesStars[i]);
                contentWithLevels.transform.Find((i+1).ToString()).GetComponent<Button>().interactable = true;
                contentWithLevels.transform.Find((i+1).ToString()).GetComponent<ChallegnesLevelButton>().Lock.SetActive(false);

            }
        }
    }
    public void LevelButtonClick(int numberOfLevel)
    {
        // numberOfLevel is 1-based: level 3 reads challengesMoves[2] and
        // challengesLevelsNumbers[2].
        currentLevel = numberOfLevel;
        gameManager.SetActive(true);
        LevelsHolder.SetActive(false);
        NumberOfMovesText.text = "Solve it in " + challengesMoves[numberOfLevel - 1] + " moves";
        InGameHolder.SetActive(true);
        clickedLevel = numberOfLevel;
        // GameObject.Find only returns active objects, so the object named ChallengesGameManager
        // must be active at this point.
        GameObject.Find("ChallengesGameManager").GetComponent<ChallengesGameController>().ActivateLevel(challengesLevelsNumbers[numberOfLevel - 1], numberOfLevel);
    }
    public void InGameBackButton()
    {
        if (gameManager.GetComponent<ChallengesGameController>().backButtonStop == false)
        {
            AudioManager.instance.Play("MainClick");

            InGameHolder.SetActive(false);
            LevelsHolder.SetActive(true);
            GameObject.Find("ChallengesGameManager").GetComponent<ChallengesGameController>().DestroyPreviousGame();
            // The move count is cleared so that the next start begins from zero.
            gameManager.GetComponent<ChallengesGameController>().numberOfPlayerMoves = 0;
            gameManager.SetActive(false);
        }
    }
    public void MenuButtonClick()
    {
        if (gameManager.GetComponent<ChallengesGameController>().nextretrymenuButtonStop == false)
        {
        // gameManager is switched on first so that GameObject.Find can reach ChallengesGameManager
        // and hide its ad button.
        gameManager.SetActive(true);

         GameObject.Find("ChallengesGameManager").GetComponent<ChallengesGameController>().adsButton.SetActive(false);

            AudioManager.instance.Play("MainClick");

            puzzleCompletedHolder.GetComponent<PuzzleCompleteHolderScript>().ResetStars();

            gameManager.GetComponent<ChallengesGameController>().Sakriji.SetActive(false);

            // HideStuff runs on this component, so it still completes after gameManager is
            // switched off below.
            StartCoroutine(HideStuff());

            LevelsHolder.SetActive(true);

            gameManager.GetComponent<ChallengesGameController>().DestroyPreviousGame();
            // This flag blocks further menu, retry and next clicks until the controller clears it.
            gameManager.GetComponent<ChallengesGameController>().nextretrymenuButtonStop = true;

            gameManager.SetActive(false);
        }
    }
    public void RetryButtonClick()
    {
        if (gameManager.GetComponent<ChallengesGameController>().nextretrymenuButtonStop == false)
        {
              gameManager.SetActive(true);

             GameObject.Find("ChallengesGameManager").GetComponent<ChallengesGameController>().adsButton.SetActive(false);

            AudioManager.instance.Play("MainClick");
            puzzleCompletedHolder.GetComponent<PuzzleCompleteHolderScript>().ResetStars();

            gameManager.GetComponent<ChallengesGameController>().Sakriji.SetActive(false);

            StartCoroutine(HideStuff());

            InGameHolder.SetActive(true);
            gameManager.SetActive(true);
            gameManager.GetComponent<ChallengesGameController>().DestroyPreviousGame();
            gameManager.GetComponent<ChallengesGameController>().nextretrymenuButtonStop = true;
            // The same level is restarted using currentLevel, the number last set by
            // LevelButtonClick.
            gameManager.GetComponent<ChallengesGameController>().ActivateLevel(challengesLevelsNumbers[currentLevel - 1], currentLevel);
        }
    }

    public void InGameRetryButtonClick()
    {
        AudioManager.instance.Play("MainClick");
        gameManager.GetComponent<ChallengesGameController>().numberOfPlayerMoves = 0;
        gameManager.GetComponent<ChallengesGameController>().DestroyPreviousGame();
        // Reads the shared play counter from PlayerPrefs and lowers it by one unless it is a
        // multiple of 6. For example, 7 becomes 6, while 12 stays 12.
        int odgledano = PlayerPrefs.GetInt("game");
        if (odgledano % 6 != 0)
        {
            odgledano--;
            PlayerPrefs.SetInt("game", odgledano);
        }
        gameManager.GetComponent<ChallengesGameController>().ActivateLevel(challengesLevelsNumbers[currentLevel - 1], currentLevel);
    }

    public void NextLevelButtonClick()
    {
        if (gameManager.GetComponent<ChallengesGameController>().nextretrymenuButtonStop == false)
        {
             gameManager.SetActive(true);

             GameObject.Find("ChallengesGameManager").GetComponent<ChallengesGameController>().adsButton.SetActive(false);
              gameManager.SetActive(false);
            // Levels are 1-based. With 20 levels, currentLevel 19 moves on to level 20, while
            // currentLevel 20 plays the Negative sound instead.
            if (currentLevel + 1 <= challengesGameSaver.challengeLevels.Length)
            {
                AudioManager.instance.Play("MainClick");
                puzzleCompletedHolder.GetComponent<PuzzleCompleteHolderScript>().ResetStars();

                gameManager.GetComponent<ChallengesGameController>().Sakriji.SetActive(false);
                gameManager.SetActive(true);
                StartCoroutine(HideStuff());
                gameManager.GetComponent<ChallengesGameController>().DestroyPreviousGame();
                gameManager.GetComponent<ChallengesGameController>().nextretrymenuButtonStop = true;
                // LevelButtonClick sets currentLevel to the new number, reactivates gameManager
                // and starts that level.
                LevelButtonClick(currentLevel + 1);
            }
            else
                AudioManager.instance.Play("Negative");
        }

    }

    /// <summary>
    /// Waits until the end of the current frame, then hides the completion panel and puts the three
    /// text animators into their TextIdile state.
    /// </summary>
    IEnumerator HideStuff()
    {
        yield return new WaitForEndOfFrame();
        puzzleCompletedHolder.SetActive(false);
        KindWord.GetComponent<Animator>().Play("TextIdile");
        ScoreText.GetComponent<Animator>().Play("TextIdile");
        BestScoreText.GetComponent<Animator>().Play("TextIdile");
    }
    /// <summary>
    /// Serializable entry type for the levelList field.
    /// </summary>
    [System.Serializable]
    public class Level
    {
        public string levelText;
        public int Unlocked;
        public bool IsInteractable;

        public List<List<List<int>>> listaBrojeva;
    }

}
