/*
 * Gives the tile held in tempTile its day and night art, but only if it lies inside the world
 * borders. Both art objects become children of the tile, any TileAnimationInfo on them is stored,
 * and then the tile builds its collider. tempTile must be set before the call.
 */
using UnityEngine;

public partial class MotherBrain : MonoBehaviour
{
    public virtual void setTileArt(string whichArt)
    {
        // The checks are strict and cover only x and z, so a tile exactly on a border gets no art
        // and no collider.
        if (tempTile.myTransform.position.x > worldBorderSW.position.x && tempTile.myTransform.position.x < worldBorderNE.position.x && tempTile.myTransform.position.z > worldBorderSW.position.z && tempTile.myTransform.position.z < worldBorderNE.position.z)
        {
            tempGO = ((GameObject)(Instantiate(Resources.Load("TileArt/" + whichArt))));
            tempGO.transform.position = tempTile.myTransform.position;
            tempTile.myArt = tempGO;
            tempGO.transform.parent = tempTile.myTransform;
            if ((TileAnimationInfo)tempGO.GetComponent(typeof(TileAnimationInfo)))
            {
                tempTile.myAnimator = ((TileAnimationInfo)(tempGO.GetComponent(typeof(TileAnimationInfo))));
            }

            // The same art name is loaded from the TileArtNight folder.
            tempGO = ((GameObject)(Instantiate(Resources.Load("TileArtNight/" + whichArt))));
            tempGO.transform.position = tempTile.myTransform.position;
            tempTile.myArtNight = tempGO;
            tempGO.transform.parent = tempTile.myTransform;
            if ((TileAnimationInfo)tempGO.GetComponent(typeof(TileAnimationInfo)))
            {
                tempTile.myAnimatorNight = ((TileAnimationInfo)(tempGO.GetComponent(typeof(TileAnimationInfo))));
            }

            // Only runs for tiles inside the borders, after both art objects are attached.
            tempTile.makeCollider();
        }

    }
}
