/*
 * Holds a map node's number, lock state and score, and shows or hides its three star slots.
 */
using System;
using UnityEngine;

[Serializable]
public class MapNode : MonoBehaviour
{
    public int chapterNumber = 0;

    public bool locked;

    public TextMesh myNumber;

    public int myMap;

    public int myScore;

    public SpriteRenderer mySprite;

    public Transform myTransform;

    public Renderer[] starHoles;

    public Renderer[] stars;

    public virtual void showScore()
    {
        if (!locked)
        {
            // All three holes appear, and a score of 2 lights stars 0 and 1; higher stars aren't
            // switched off here.
            for (int index = 0; index < 3; index++)
            {
                starHoles[index].enabled = true;
                if (myScore > index)
                    stars[index].enabled = true;
            }
        }
    }

    public virtual void hideScore()
    {
        for (int index = 0; index < 3; index++)
        {
            starHoles[index].enabled = false;
            stars[index].enabled = false;
        }
    }
}
