/*
 * Lays out the object's children at even spacing along y or x and renames them 1 to n. It runs
 * from the inspector context menu.
 */
using UnityEngine;

public class TransformGroup : MonoBehaviour 
{
    public Transform[] Group;

    public bool Vertical = false;

    public float Space = 2f;
	
    [ContextMenu("Group Children")]
    public void CreatePoints()
    {
        Group = new Transform[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            Group[i] = child;

            if (Vertical)
            {
                child.localPosition = new Vector3(0, Space * i, 0);
            }
            else
            {
                // With Space 2, the third child (i = 2) goes to (4,0,0) and is named "3".
                child.localPosition = new Vector3(Space * i, 0, 0);
            }

            child.name = (i + 1).ToString();


        }


    }

}
