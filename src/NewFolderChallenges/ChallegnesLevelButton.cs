/*
 * SetStars shows the first n of three stars; a click plays MainClick and sends the int parsed from
 * this object's name to the active LevelManager object, so the name must be a number.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallegnesLevelButton : MonoBehaviour
{
    public Text levelText;
    public GameObject Lock;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;

    public void SetStars(int numberOfStars)
    {
        star1.SetActive(numberOfStars >= 1);
        star2.SetActive(numberOfStars >= 2);
        star3.SetActive(numberOfStars >= 3);
    }

    public void LevelButtonClick()
    {
        AudioManager.instance.Play("MainClick");
        GameObject.Find("LevelManager").SendMessage("LevelButtonClick", int.Parse(name));
    }
}
