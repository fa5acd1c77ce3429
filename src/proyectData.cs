/*
 * Stores a project identifier as a public field on a GameObject.
 */
using UnityEngine;

public class proyectData : MonoBehaviour
{
    public string projectId;
}
