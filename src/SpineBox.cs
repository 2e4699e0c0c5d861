/*
 * Keeps collderRole listing each Player-tagged object inside this trigger. It counts overlapping
 * colliders per object, so an object with several colliders stays listed until its last collider
 * leaves.
 */
using UnityEngine;
using System.Collections.Generic;
public class SpineBox : MonoBehaviour
{
    [HideInInspector]
    public List<GameObject> collderRole = new List<GameObject>();

    private Dictionary<GameObject, int> colliderCount = new Dictionary<GameObject, int>();

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            int n;
            // A missing key leaves n at 0, so the first collider sets the count to 1.
            colliderCount.TryGetValue(other.gameObject, out n);
            colliderCount[other.gameObject] = n + 1;
            if (!collderRole.Contains(other.gameObject))
            {
                collderRole.Add(other.gameObject);
            }
        }

    }

    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            int n;
            // At a count of 1, or with no entry, the object is dropped from both collections.
            if (colliderCount.TryGetValue(other.gameObject, out n) && n > 1)
            {
                colliderCount[other.gameObject] = n - 1;
            }
            else
            {
                colliderCount.Remove(other.gameObject);
                collderRole.Remove(other.gameObject);
            }
        }
    }
}
