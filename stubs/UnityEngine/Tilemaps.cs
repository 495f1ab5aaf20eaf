// Stand-in for Unity's engine: tilemaps of 1x1 cells.
using System;
using System.Collections.Generic;

namespace UnityEngine.Tilemaps;

/// <summary>
/// Unity's TileBase is abstract; this one can be created with new.
/// </summary>
public class TileBase { }

public class Tilemap : Component
{
    internal readonly Dictionary<Vector3Int, TileBase> tiles = new();
    public void SetTile(Vector3Int position, TileBase tile) => tiles[position] = tile;
    public TileBase GetTile(Vector3Int position) => tiles.GetValueOrDefault(position);
    public Vector3Int WorldToCell(Vector3 position) => new((int)MathF.Floor(position.x), (int)MathF.Floor(position.y), 0);
}
