/*
 * Drives the picture puzzle's menus: it builds one button per level from the saver's unlock array
 * and routes a level tap through the difficulty choice into the game controller. It also handles
 * the completed panel's menu, retry and next buttons. The current level and difficulty are kept
 * between those steps, so Retry and Next reopen with the same difficulty. Each panel button checks
 * the controller's nextretrymenuButtonStop flag and sets it again once used, so panel buttons do
 * nothing until the controller clears it. A gallery picture skips the level and difficulty choice.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public GameObject gameManager;
    [SerializeField]
    private PicturePuzzleGameSaver picturePuzzleGameSaver;
    public GameObject puzzleCompletedHolder;
    private int currentLevel;
    private int currentDifficulty;

    public GameObject buttonPref;
    public Transform Content;

    public GameObject LevelsHolder;
    public GameObject DifficultyHolder;
    public GameObject InGameHolder;
    public GameObject contentWithLevels;
    public GameObject KindWord;
    public Text ScoreText;
    public Text BestScoreText;

    private void Start()
    {
        FillList();
    }
    /// <summary>
    /// Buttons are named by their 1-based level number, so index 0 gives "1". RefreshLevelList
    /// finds them again by that name under contentWithLevels.
    /// </summary>
    private void FillList()
    {
        for (int i = 0; i < picturePuzzleGameSaver.picturePuzzleLevels.Length; i++)
        {
            GameObject newButton = Instantiate(buttonPref);

            ChallegnesLevelButton button = newButton.GetComponent<ChallegnesLevelButton>();
            newButton.name = "" + (i + 1);
            button.levelText.text = newButton.name;

            if (picturePuzzleGameSaver.picturePuzzleLevels[i])
            {
                newButton.GetComponent<Button>().interactable = true;
                button.SetStars(picturePuzzleGameSaver.picturePuzzleLevelsStars[i]);
                button.Lock.SetActive(false);
            }
            else
            {
                newButton.GetComponent<Button>().interactable = false;
                button.Lock.SetActive(true);
            }

            newButton.transform.SetParent(Content, false);
        }
    }
    /// <summary>
    /// Only unlocks and updates stars: a level whose flag turned false keeps its open button.
    /// </summary>
    public void RefreshLevelList()
    {
        for (int i = 0; i < picturePuzzleGameSaver.picturePuzzleLevels.Length; i++)
        {
            if (picturePuzzleGameSaver.picturePuzzleLevels[i])
            {
                ChallegnesLevelButton button = contentWithLevels.transform.Find((i + 1).ToString()).GetComponent<ChallegnesLevelButton>();
                button.SetStars(picturePuzzleGameSaver.picturePuzzleLevelsStars[i]);
                button.GetComponent<Button>().interactable = true;
                button.Lock.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Stores the level but does not open it; DifficultyButtonClick opens it once a difficulty is
    /// picked.
    /// </summary>
    public void LevelButtonClick(int numberOfLevel)
    {
        currentLevel = numberOfLevel;
        LevelsHolder.SetActive(false);
        DifficultyHolder.SetActive(true);
    }
    //1 easy 3x3, 2 medium 4x4, 3 hard 5x5
    public void DifficultyButtonClick(int difficulty)
    {
        AudioManager.instance.Play("MainClick");
        currentDifficulty = difficulty;
        DifficultyHolder.SetActive(false);
        OpenLevel(currentLevel);
    }
    private void OpenLevel(int numberOfLevel)
    {
        currentLevel = numberOfLevel;
        gameManager.SetActive(true);
        InGameHolder.SetActive(true);
        gameManager.GetComponent<PictureGameModeController>().ActivateLevel(numberOfLevel, currentDifficulty);
    }
    public void YourPictureButtonClick()
    {
        PhoneGallery.PickImage((path) =>
        {
            if (path == null)
                return;
            AudioManager.instance.Play("MainClick");
            // LoadImage replaces the 2x2 size with the picture's own size.
            Texture2D picture = new Texture2D(2, 2);
            picture.LoadImage(File.ReadAllBytes(path));
            LevelsHolder.SetActive(false);
            gameManager.SetActive(true);
            InGameHolder.SetActive(true);
            gameManager.GetComponent<PictureGameModeController>().InitialiseYourPicture(picture);
        });
    }
    public void InGameBackButton()
    {
        // While the controller's flag is set, the tap is ignored and the board stays.
        if (gameManager.GetComponent<PictureGameModeController>().backButtonStop == false)
        {
            AudioManager.instance.Play("MainClick");

            InGameHolder.SetActive(false);
            LevelsHolder.SetActive(true);
            gameManager.GetComponent<PictureGameModeController>().ClosePerviewImage();
            gameManager.GetComponent<PictureGameModeController>().DestroyPreviousGame();
            gameManager.SetActive(false);
        }
    }
    public void MenuButtonClick()
    {
        if (CloseCompletedPanel())
        {
            LevelsHolder.SetActive(true);
            gameManager.SetActive(false);
        }
    }
    public void RetryButtonClick()
    {
        if (CloseCompletedPanel())
            OpenLevel(currentLevel);
    }
    public void NextLevelButtonClick()
    {
        // Checked before the bounds test so that the Negative sound only plays while the panel is
        // usable.
        if (gameManager.GetComponent<PictureGameModeController>().nextretrymenuButtonStop == false)
        {
            // Levels are 1-based, so with 30 levels Next from level 30 gives 31 > 30, which plays
            // Negative and leaves the panel up.
            if (currentLevel + 1 <= picturePuzzleGameSaver.picturePuzzleLevels.Length)
            {
                CloseCompletedPanel();
                OpenLevel(currentLevel + 1);
            }
            else
                AudioManager.instance.Play("Negative");
        }
    }
    /// <summary>
    /// Returns false and touches nothing while the flag is set. Otherwise it tears down the
    /// finished game and sets the flag so a second tap does nothing.
    /// </summary>
    private bool CloseCompletedPanel()
    {
        PictureGameModeController controller = gameManager.GetComponent<PictureGameModeController>();
        if (controller.nextretrymenuButtonStop)
            return false;
        AudioManager.instance.Play("MainClick");
        controller.adsButton.SetActive(false);
        puzzleCompletedHolder.GetComponent<PuzzleCompleteHolderScript>().ResetStars();
        controller.Sakriji.SetActive(false);
        // Hiding the panel and resetting the text animations waits for the end of the frame.
        StartCoroutine(HideStuff());
        controller.DestroyPreviousGame();
        controller.nextretrymenuButtonStop = true;
        return true;
    }
    public void BackButtonScene()
    {
        AudioManager.instance.Play("MainClick");
        // Goes two scenes back in the build order from the current one.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 2);
    }

    IEnumerator HideStuff()
    {
        yield return new WaitForEndOfFrame();
        puzzleCompletedHolder.SetActive(false);
        KindWord.GetComponent<Animator>().Play("TextIdile");
        ScoreText.GetComponent<Animator>().Play("TextIdile");
        BestScoreText.GetComponent<Animator>().Play("TextIdile");
    }
}
