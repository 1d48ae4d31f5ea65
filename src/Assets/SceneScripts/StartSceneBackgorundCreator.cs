/*
 * Spawns decorative flying objects from three shooter points on a repeating timer. Update adds
 * frame time and, once it passes timeForShooters, starts one coroutine per shooter and resets the
 * clock. Each coroutine waits a random delay of 0 to 2 seconds. It then picks, with equal odds,
 * either the sprite prefab showing a random entry of Sprites or the text prefab showing a random
 * number. The shot is parented to its shooter, given a random rotation and pushed with a force
 * scaled by LeftForce. The left shot goes right and up, the right shot mirrors it, and the top
 * shot goes mostly up with a small sideways spread.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StartSceneBackgorundCreator : MonoBehaviour
{
    public Sprite[] Sprites;
    public GameObject JustSpritePref;
    public GameObject TextSpritPref;
    public GameObject LeftShooter;
    public GameObject RightShooter;
    public GameObject TopShooter;
    public float timeForShooters;//if 1 every 1sec
    public int LeftForce;
    /// <summary>
    /// Counts text-prefab shots; it is only incremented in this class.
    /// </summary>
    int brojevi;
    /// <summary>
    /// Counts sprite-prefab shots; it is only incremented in this class.
    /// </summary>
    int slike;
    float time;
    private void Start()
    {
        brojevi = 0;
        slike = 0;
    }
    private void Update()
    {
        time = time + Time.deltaTime;
        // The coroutines wait up to 2 seconds, so if timeForShooters is below that, a new volley
        // can start before the previous one has fired and their shots overlap.
        if (time > timeForShooters)
        {
            StartCoroutine(ShootLeft());
            StartCoroutine(ShootRight());
            StartCoroutine(ShootTop());
            // Resetting to zero instead of subtracting drops the overshoot: with timeForShooters 1
            // and time 1.02, the next volley comes after another full second.
            time = 0;
        }
    }
    IEnumerator ShootLeft()
    {
        // All random values are drawn before the wait, so only the sprite choice is picked after
        // the delay.
        float offsetTime = UnityEngine.Random.Range(0f, 2f);
        // The integer overload excludes the upper bound, so tmp is 0 or 1 with equal odds.
        int tmp = UnityEngine.Random.Range(0, 2);
        float upForce = UnityEngine.Random.Range(0.9f, 1.1f);
        float horizontal = UnityEngine.Random.Range(0.2f, 0.8f);
        yield return new WaitForSeconds(offsetTime);
        // Sprites needs at least one entry when the sprite branch runs.
        int randomSprite = UnityEngine.Random.Range(0, Sprites.Length);
        if (tmp == 1)
        {
            slike++;
            GameObject shot = Instantiate(JustSpritePref, LeftShooter.transform);
            shot.GetComponent<Image>().sprite = Sprites[randomSprite];
            // The integer overload gives whole degrees from 0 to 359.
            shot.transform.eulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0, 360));
            // Example: horizontal 0.5, upForce 1.0 and LeftForce 100 give a push of (50, 100).
            shot.GetComponent<Rigidbody2D>().AddForce(new Vector2(horizontal, upForce) * LeftForce);
        }
        else
        {
            brojevi++;
            GameObject shot = Instantiate(TextSpritPref, LeftShooter.transform);
            // The integer overload gives a number from 1 to 98.
            shot.GetComponentInChildren<Text>().text = UnityEngine.Random.Range(1, 99).ToString();
            shot.transform.eulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0, 360));
            shot.GetComponent<Rigidbody2D>().AddForce(new Vector2(horizontal, upForce) * LeftForce);
        }
    }
    IEnumerator ShootRight()
    {
        float offsetTime = UnityEngine.Random.Range(0f, 2f);
        int tmp = UnityEngine.Random.Range(0, 2);
        float upForce = UnityEngine.Random.Range(0.9f, 1.1f);
        float horizontal = UnityEngine.Random.Range(0.2f, 0.8f);
        yield return new WaitForSeconds(offsetTime);
        int randomSprite = UnityEngine.Random.Range(0, Sprites.Length);
        if (tmp == 1)
        {
            slike++;
            GameObject shot = Instantiate(JustSpritePref, RightShooter.transform);
            shot.GetComponent<Image>().sprite = Sprites[randomSprite];
            shot.transform.eulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0, 360));
            // The horizontal part is negated to mirror the left shot; the same LeftForce scale is
            // used on this side.
            shot.GetComponent<Rigidbody2D>().AddForce(new Vector2(-horizontal, upForce) * LeftForce);
        }
        else
        {
            brojevi++;
            GameObject shot = Instantiate(TextSpritPref, RightShooter.transform);
            shot.GetComponentInChildren<Text>().text = UnityEngine.Random.Range(1, 99).ToString();
            shot.transform.eulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0, 360));
            shot.GetComponent<Rigidbody2D>().AddForce(new Vector2(-horizontal, upForce) * LeftForce);
        }
    }
    IEnumerator ShootTop()
    {
        float offsetTime = UnityEngine.Random.Range(0f, 2f);
        int tmp = UnityEngine.Random.Range(0, 2);
        // The sideways part ranges from -0.2 to 0.2 and the vertical part is fixed at 0.5, so
        // LeftForce 100 gives x between -20 and 20 and y of 50.
        float horizontal = UnityEngine.Random.Range(-0.2f, 0.2f);
        yield return new WaitForSeconds(offsetTime);
        int randomSprite = UnityEngine.Random.Range(0, Sprites.Length);
        if (tmp == 1)
        {
            slike++;
            GameObject shot = Instantiate(JustSpritePref, TopShooter.transform);
            shot.GetComponent<Image>().sprite = Sprites[randomSprite];
            shot.transform.eulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0, 360));
            shot.GetComponent<Rigidbody2D>().AddForce(new Vector2(horizontal, 0.5f) * LeftForce);
        }
        else
        {
            brojevi++;
            GameObject shot = Instantiate(TextSpritPref, TopShooter.transform);
            shot.GetComponentInChildren<Text>().text = UnityEngine.Random.Range(1, 99).ToString();
            shot.transform.eulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0, 360));
            shot.GetComponent<Rigidbody2D>().AddForce(new Vector2(horizontal, 0.5f) * LeftForce);
        }
    }
}
