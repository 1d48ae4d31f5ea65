/*
 * Destroys whatever game object collides with this object.
 */
using UnityEngine;

public class Celan : MonoBehaviour
{ 
    private void OnCollisionEnter2D(Collision2D collision)
    {
        Destroy(collision.gameObject);
    }
}
