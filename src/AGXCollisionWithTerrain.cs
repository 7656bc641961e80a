using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the tags of the shapes touching the terrain.
/// </summary>
public class AGXCollisionWithTerrain : MonoBehaviour
{
    private readonly List<string> tagsInContact = new List<string>();

    public bool inContact { get { return tagsInContact.Count > 0; } }

    public bool ListHasTag(string tag)
    {
        return tagsInContact.Contains(tag);
    }

    private void OnTriggerEnter(Collider other)
    {
        tagsInContact.Add(other.tag);
    }

    private void OnTriggerExit(Collider other)
    {
        tagsInContact.Remove(other.tag);
    }
}
