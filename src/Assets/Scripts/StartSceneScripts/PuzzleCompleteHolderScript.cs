/*
 * Plays the star reveal on a puzzle-complete panel. SetStars starts a coroutine that waits, then
 * fades in stars by count 0.2 seconds apart; ResetStars returns all three animators to the idle
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PuzzleCompleteHolderScript : MonoBehaviour
{
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;

    public void SetStars(int difficulty)
    {
        StartCoroutine(SetStarsAnim(difficulty));
    }

    public void ResetStars()
    {
        star1.GetComponent<Animator>().Play("StarIdile");
        star2.GetComponent<Animator>().Play("StarIdile");
        star3.GetComponent<Animator>().Play("StarIdile");
    }

    IEnumerator SetStarsAnim(int num)
    {
        // The two waits add up to 2.3 seconds before the first star appears.
        yield return new WaitForSeconds(1.0f);
        yield return new WaitForSeconds(1.3f);
        if (num == 1)
        {
            star1.GetComponent<Animator>().Play("StarFadeIn");
        }
        else if (num == 2)
        {
            // With two stars, star1 and star3 light up and star2 stays idle; with three, star2
            // comes last. Any other value plays no star.
            star1.GetComponent<Animator>().Play("StarFadeIn");
            yield return new WaitForSeconds(0.2f);
            star3.GetComponent<Animator>().Play("StarFadeIn");
        }
        else if (num == 3)
        {
            star1.GetComponent<Animator>().Play("StarFadeIn");
            yield return new WaitForSeconds(0.2f);
            star3.GetComponent<Animator>().Play("StarFadeIn");
            yield return new WaitForSeconds(0.2f);
            star2.GetComponent<Animator>().Play("StarFadeIn");
        }
        yield return new WaitForSeconds(1.0f);
    }
}
