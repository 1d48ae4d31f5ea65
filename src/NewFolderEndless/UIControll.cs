/*
 * Handles the endless mode's buttons: steppers that change the controller's row and column counts
 * within 2 to 9, a reset menu that hides the cubes, and a back button to the previous scene. The
 * steppers only change the counts. The grid is rebuilt at the new size only when ResetGame calls
 * DestroyPreviousGame and then InitialiseLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class UIControll : MonoBehaviour
{
    public Text numberOfRows;
    public Text numberOfColumns;
    public EndlesGameController endlesGameController;
    public GameObject inGameButtons;
    public GameObject resetMeni;


    // Start is called before the first frame update
    void Start()
    {
        numberOfRows.text = endlesGameController.numberOfRows.ToString();
        numberOfColumns.text = endlesGameController.numberOfColumns.ToString();

    }

    // Update is called once per frame
    void Update()
    {
       

    }

    public void BackButton()
    {
        // Leaving the reset menu without resetting restores the counts to the size of the grid
        // that still exists, discarding any stepper changes, and then shows the cubes again.
        endlesGameController.numberOfRows = endlesGameController.PuzzleGet.Count;
        endlesGameController.numberOfColumns = endlesGameController.PuzzleGet[0].Count;
        numberOfRows.text = endlesGameController.numberOfRows.ToString();
        numberOfColumns.text = endlesGameController.numberOfColumns.ToString();
        endlesGameController.ShowCubes();
        resetMeni.SetActive(false);
        inGameButtons.SetActive(true);
    }

    public void ResetGame()
    {
        AudioManager.instance.Play("MainClick");
        // The old cubes are destroyed before InitialiseLevel builds a new grid with the current
        // counts; InitialiseLevel also advances the ad counter.
        endlesGameController.DestroyPreviousGame();
        endlesGameController.InitialiseLevel();
        resetMeni.SetActive(false);
        inGameButtons.SetActive(true);

    }
    public void ResetInGameButton()
    {
        AudioManager.instance.Play("MainClick");
        // Cubes are hidden rather than destroyed, so BackButton can show the same grid again.
        endlesGameController.HideCubes();
        resetMeni.SetActive(true);
        inGameButtons.SetActive(false);
    }
    public void ColumnsPlus()
    {
        // Counts stay within 2 to 9, and a press at either limit plays the Negative sound and
        // changes nothing.
        if (endlesGameController.numberOfColumns < 9)
        {
            AudioManager.instance.Play("SecondClick");
            endlesGameController.numberOfColumns++;
            numberOfColumns.text = endlesGameController.numberOfColumns.ToString();
        }
        else
            AudioManager.instance.Play("Negative");

    }
    public void ColumnsMinus()
    {
        if (endlesGameController.numberOfColumns > 2)
        {
            AudioManager.instance.Play("SecondClick");
            endlesGameController.numberOfColumns--;
            numberOfColumns.text = endlesGameController.numberOfColumns.ToString();
        }
        else
            AudioManager.instance.Play("Negative");
    }
    public void RowPlus()
    {
        if (endlesGameController.numberOfRows < 9)
        {
            AudioManager.instance.Play("SecondClick");
            endlesGameController.numberOfRows++;
            numberOfRows.text = endlesGameController.numberOfRows.ToString();

        }
        else
            AudioManager.instance.Play("Negative");
    }
    public void RowMinus()
    {
        if (endlesGameController.numberOfRows > 2)
        {
            AudioManager.instance.Play("SecondClick");
            endlesGameController.numberOfRows--;
            numberOfRows.text = endlesGameController.numberOfRows.ToString();
        }
        else
            AudioManager.instance.Play("Negative");
    }

    public void BackButtonScene()
    {
        AudioManager.instance.Play("MainClick");
        // Loads the scene one build index before the current one, so the scene order in the build
        // settings matters.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex-1);
    }
}
