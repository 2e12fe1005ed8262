/*
 * Holds one grid tile's data: its coordinates, whether it is flipped, its tile type, its
 * surrounding bomb count and its arrow rotation.
 */
using UnityEngine;

[System.Serializable]
public class TileManager : MonoBehaviour {

    //Coordinates
    public int XCoord;
    public int YCoord;

    //Tile properties
    [HideInInspector]
    public bool Flipped;
    public GridGenerator.TileType Type = GridGenerator.TileType.None;
    [HideInInspector]
    public int SurroundingBombs;

    [HideInInspector]
    public float ArrowRotation = -1.0f;
}
