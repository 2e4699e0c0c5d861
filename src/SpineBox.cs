using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Tracks which player objects are currently inside this trigger.
/// </summary>
public class SpineBox : MonoBehaviour
{
    [HideInInspector]
    public List<GameObject> collderRole = new List<GameObject>();

    public void OnTriggerEnter2D(Collider2D other)
    {
        // The Contains check stops a player with several colliders from being added twice.
        if (other.gameObject.CompareTag("Player") && !collderRole.Contains(other.gameObject))
        {
            collderRole.Add(other.gameObject);
        }

    }

    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            collderRole.Remove(other.gameObject);
        }
    }
}
