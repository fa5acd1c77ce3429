/*
 * Extension method that searches only the direct children of parent. It returns GetComponent<T> of
 * the first child whose tag matches, and null when none matches.
 */
using UnityEngine;

public static class Helper
{
    public static T FindComponentInChildWithTag<T>(this GameObject parent, string tag) where T : Component
    {
        foreach (Transform tr in parent.transform)
        {

            if (tr.tag == tag)
            {
                return tr.GetComponent<T>();
            }


        }

        return null;
    }
}
