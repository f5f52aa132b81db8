/*
 * Keeps a grid of tile flags on the x–z plane, one world unit per tile around a stored centre, and
 * records which tiles hold players, enemies, buildings or obstacles. Init must run first: it
 * allocates the grid, walls in the outer ring with obstacles and stores the centre that every
 * position-to-index conversion uses; isInit reports whether it has run. Most operations have an
 * index overload and a world-position overload that rounds the position to an index first. The
 * searches scan a square window or the three neighbours ahead of a heading, returning the tile's
 * world position with y = 0, or Vector3.up when nothing matches.
 */
using UnityEngine;

public class MapManager : MonoBehaviour
{
    /// <summary>
    /// Bit flags stored per tile. Player, Enemy and Building are added and removed with OR and
    /// AND-NOT, so they stack on the base Empty or Obstacle value: an Empty tile with a player on
    /// it holds 2 | 4 = 6.
    /// </summary>
    public enum TileState : byte
    {
        None        = 0,
        /// <summary>
        /// Empty is a bit of its own, not zero. After Init no method here leaves a tile at None,
        /// because removals clear only their own bit, and any equality check against Empty fails
        /// once another flag is added.
        /// </summary>
        Empty       = 2,
        Player      = 4,
        Enemy       = 8,
        Obstacle    = 16,
        Building    = 32
    }

    /// <summary>
    /// Heading reported by GetIndexDirection. P and M mean a step of plus or minus one index along
    /// the named axis, so PxMz is the diagonal toward +x and -z. None means the heading reached no
    /// neighbouring tile.
    /// </summary>
    public enum Direction
    {
        None,
        Px,
        Mx,
        Pz,
        Mz,
        PxPz,
        PxMz,
        MxPz,
        MxMz
    }

    /// <summary>
    /// Indexed [x, z] with sizes _widthX by _heightZ. It is null until Init runs, so any query made
    /// before then throws NullReferenceException.
    /// </summary>
    private TileState[,] _mapTile;

    /// <summary>
    /// Public, but Init overwrites both with its arguments. Together with half the width and
    /// height, they fix which world point maps to index 0.
    /// </summary>
    public float _centerX = 0;
    public float _centerZ = 0;
    
    /// <summary>
    /// Grid size in tiles, also used as the exclusive upper clamp for the search windows.
    /// </summary>
    private int _widthX = 0;
    private int _heightZ = 0;

    bool _isInit = false;
    /// <summary>
    /// Read-only view of whether Init has completed for this object; Awake and OnDestroy set it
    /// back to false.
    /// </summary>
    public bool isInit {
        get { return _isInit; }
    }

	/// <summary>
	/// Unity calls Awake once when the object loads, so the flag starts false until Init is called
	/// explicitly.
	/// </summary>
	void Awake ()
    {
        _isInit = false;
	}

    /// <summary>
    /// Rebuilds the grid from scratch, so a second call discards every flag set earlier. A width or
    /// height of 2 or less leaves no Empty interior, because every tile is then on the border.
    /// </summary>
    public void Init(float centerX, float centerZ, int widthX, int heightZ)
    {
        _widthX = widthX;
        _heightZ = heightZ;

        // 배열 생성
        _mapTile = new TileState[_widthX, heightZ];

        for (int x = 0; x < _widthX; ++x)
        {
            for (int z = 0; z < heightZ; ++z)
            {
                // The first and last row and column become Obstacle, so every interior tile has
                // eight in-range neighbours. For example, width 5 makes x = 0 and x = 4 walls and
                // leaves x = 1..3 open.
                if (x == 0 || z == 0)
                {
                    _mapTile[x, z] = TileState.Obstacle;
                }
                else if (x == _widthX - 1 || z == _heightZ - 1)
                {
                    _mapTile[x, z] = TileState.Obstacle;
                }
                else
                {
                    _mapTile[x, z] = TileState.Empty;
                }
            }
        }       

        _centerX = centerX;
        _centerZ = centerZ;

        // Set last, so isInit only turns true once the array and the centre are both in place.
        _isInit = true;
    }

    /// <summary>
    /// Passes back the rounded indices of a world position through the ref parameters. They are not
    /// range-checked, so a position off the grid gives indices that throw IndexOutOfRangeException
    /// when used on the array.
    /// </summary>
    public void GetIndex(float positionX, float positionZ, ref int indexX, ref int indexZ)
    {
        indexX = PositionToIndexX(positionX);
        indexZ = PositionToIndexZ(positionZ);
    }

    #region Player
    /// <summary>
    /// True when the Player bit is set, whatever other flags the tile also carries.
    /// </summary>
    public bool IsPlayer(int indexX, int indexZ)
    {
        return (_mapTile[indexX, indexZ] & TileState.Player) == TileState.Player;
    }

    public bool IsPlayer(float positionX, float positionZ)
    {
        return IsPlayer(PositionToIndexX(positionX), PositionToIndexZ(positionZ));
    }

    /// <summary>
    /// Adds the Player bit and leaves the rest unchanged, so setting it twice does nothing more and
    /// the base state survives for when RemovePlayer clears the bit.
    /// </summary>
    public void SetPlayer(int indexX, int indexZ)
    {
        _mapTile[indexX, indexZ] |= TileState.Player;
    }

    public void SetPlayer(float positionX, float positionZ)
    {
        SetPlayer(PositionToIndexX(positionX), PositionToIndexZ(positionZ));
    }

    /// <summary>
    /// Clears only the Player bit; a tile without it is left unchanged.
    /// </summary>
    public void RemovePlayer(int indexX, int indexZ)
    {
        _mapTile[indexX, indexZ] &= ~TileState.Player;
    }

    public void RemovePlayer(float positionX, float positionZ)
    {
        RemovePlayer(PositionToIndexX(positionX), PositionToIndexZ(positionZ));
    }
    #endregion
    
    #region Enemy
    /// <summary>
    /// The Enemy methods mirror the Player ones with the Enemy bit, so one tile can hold a player
    /// and an enemy at once.
    /// </summary>
    public bool IsEnemy(int indexX, int indexZ)
    {
        return (_mapTile[indexX, indexZ] & TileState.Enemy) == TileState.Enemy;
    }

    public bool IsEnemy(float positionX, float positionZ)
    {
        return IsEnemy(PositionToIndexX(positionX), PositionToIndexZ(positionZ));
    }

    public void SetEnemy(int indexX, int indexZ)
    {
        _mapTile[indexX, indexZ] |= TileState.Enemy;
    }

    public void SetEnemy(float positionX, float positionZ)
    {
        SetEnemy(PositionToIndexX(positionX), PositionToIndexZ(positionZ));
    }

    public void RemoveEnemy(int indexX, int indexZ)
    {
        _mapTile[indexX, indexZ] &= ~TileState.Enemy;
    }

    public void RemoveEnemy(float positionX, float positionZ)
    {
        RemoveEnemy(PositionToIndexX(positionX), PositionToIndexZ(positionZ));
    }
    #endregion

    #region Building
    /// <summary>
    /// Building is a stackable bit like Player; FindTile with TileState.Building locates tiles
    /// carrying it.
    /// </summary>
    public void SetBuilding(int indexX, int indexZ)
    {
        _mapTile[indexX, indexZ] |= TileState.Building;
    }

    public void SetBuilding(float positionX, float positionZ)
    {
        _mapTile[PositionToIndexX(positionX), PositionToIndexZ(positionZ)] |= TileState.Building;
    }

    public void RemoveBuilding(int indexX, int indexZ)
    {
        _mapTile[indexX, indexZ] &= ~TileState.Building;
    }

    public void RemoveBuilding(float positionX, float positionZ)
    {
        _mapTile[PositionToIndexX(positionX), PositionToIndexZ(positionZ)] &= ~TileState.Building;
    }
    #endregion

    #region Empty
    /// <summary>
    /// Exact equality: a tile counts as empty only when its value is Empty alone, so an Empty tile
    /// with a player, enemy or building bit reports false.
    /// </summary>
    public bool IsEmpty(int indexX, int indexZ)
    {
        return _mapTile[indexX, indexZ] == TileState.Empty;
    }

    public bool IsEmpty(float positionX, float positionZ)
    {
        return _mapTile[PositionToIndexX(positionX), PositionToIndexZ(positionZ)] == TileState.Empty;
    }

    /// <summary>
    /// Overwrites the whole value, dropping any player, enemy or building bits and any Obstacle.
    /// </summary>
    public void SetEmpty(int indexX, int indexZ)
    {
        _mapTile[indexX, indexZ] = TileState.Empty;
    }

    public void SetEmpty(float positionX, float positionZ)
    {
        _mapTile[PositionToIndexX(positionX), PositionToIndexZ(positionZ)] = TileState.Empty;
    }
    #endregion

    #region Obstacle
    /// <summary>
    /// Also exact equality, so an obstacle tile that has gained another bit is no longer reported
    /// as an obstacle.
    /// </summary>
    public bool IsObstacle(int indexX, int indexZ)
    {
        return _mapTile[indexX, indexZ] == TileState.Obstacle;
    }

    public bool IsObstacle(float positionX, float positionZ)
    {
        return IsObstacle(PositionToIndexX(positionX), PositionToIndexZ(positionZ));
    }

    /// <summary>
    /// Overwrites every flag on the tile, the same way Init writes the border.
    /// </summary>
    public void SetObstacle(int indexX, int indexZ)
    {
        _mapTile[indexX, indexZ] = TileState.Obstacle;
    }

    public void SetObstacle(float positionX, float positionZ)
    {
        SetObstacle(PositionToIndexX(positionX), PositionToIndexZ(positionZ));
    }
    #endregion

    /// <summary>
    /// The width is halved as a float. Example: width 10, centre 0, index 3 gives 3 - 5 = -2,
    /// and PositionToIndexX maps -2 back to 3.
    /// </summary>
    private float IndexToPositionX(int x)
    {
        return (x - (_widthX * 0.5f)) + _centerX;
    }

    /// <summary>
    /// Inverse of PositionToIndexZ. With an odd height the half-height is fractional, so tile
    /// positions fall on half units: height 9, centre 0 and index 0 give -4.5.
    /// </summary>
    private float IndexToPositionZ(int z)
    {
        return (z - (_heightZ * 0.5f)) + _centerZ;
    }

    /// <summary>
    /// Adds half the width back and rounds with Mathf.RoundToInt, which sends exact halves to the
    /// even integer. Width 10, centre 0 and position 0.4 give round(5.4) = 5; width 9, centre 0 and
    /// position 0 give round(4.5) = 4.
    /// </summary>
    private int PositionToIndexX(float x)
    {
        int index = Mathf.RoundToInt(x - _centerX + _widthX * 0.5f);

        return index;
    }

    private int PositionToIndexZ(float z)
    {
        int index = Mathf.RoundToInt(z - _centerZ + _heightZ * 0.5f);

        return index;
    }

    // 빈타일 찾기
    #region FindTile
    // 출발점, 범위, 찾을 타일 모양
    public Vector3 FindTile(float positionX, int positionZ, int range, TileState targetTile)
    {
        // The z position arrives as an int and is widened to float before conversion; the search
        // itself is done by the index overload.
        return FindTile(PositionToIndexX(positionX), PositionToIndexZ(positionZ), range, targetTile);
    }

    /// <summary>
    /// Scans a square window from index - range up to, but not including, index + range on each
    /// axis, clamped to the grid. Index (5, 5) with range 2 checks x and z in 3..6, sixteen tiles,
    /// so row and column 7 are not searched. A range of 0 or less leaves the window empty and
    /// returns Vector3.up.
    /// </summary>
    public Vector3 FindTile(int indexX, int indexZ, int range, TileState targetTile)
    {
        int minX = indexX - range;
        if (minX < 0)
        {
            minX = 0;
        }

        int maxX = indexX + range;
        if (maxX > _widthX)
        {
            maxX = _widthX;
        }

        int minZ = indexZ - range;
        if (minZ < 0)
        {
            minZ = 0;
        }

        int maxZ = indexZ + range;
        if (maxZ > _heightZ)
        {
            maxZ = _heightZ;
        }

        // Columns form the outer loop, so when several tiles match, the one with the smallest x,
        // then the smallest z, is returned rather than the nearest.
        for (int x = minX; x < maxX; ++x)
        {
            for (int z = minZ; z < maxZ; ++z)
            {
                // Matches when the tile shares any bit with targetTile, so a combined mask such as
                // Player | Enemy finds either, and None never matches. Because an occupied tile is
                // Empty | Player, asking for Empty also finds occupied open tiles.
                if ((_mapTile[x, z] & targetTile) != 0)
                {
                    return new Vector3(IndexToPositionX(x), 0, IndexToPositionZ(z));
                }
            }
        }

        // Vector3.up is the not-found result. Real results always have y = 0, so callers can tell
        // the two apart by y.
        return Vector3.up;
    }

    /// <summary>
    /// Looks one step ahead along a heading and returns the first of three neighbours whose value
    /// exactly equals includeTile: the tile straight ahead, then the two tiles flanking it.
    /// searchPriority sets the flank order. True checks the clockwise flank first and false the
    /// counterclockwise one, on a plan with +x to the right and +z upward.
    /// </summary>
    public Vector3 FindDirectionTile(int indexX, int indexZ, Vector3 direction, bool searchPriority, TileState includeTile)
    {
        // Tiles in row or column 0 are refused up front, because the neighbour checks below
        // subtract one from an index.
        if (indexX == 0 || indexZ == 0)
        {
            return Vector3.up;
        }

        // Reduces the heading to one of the eight neighbour steps, or to None when it reaches no
        // neighbouring tile.
        Direction dir = GetIndexDirection(indexX, indexZ, direction);

        if (searchPriority)
        {
            switch (dir)
            {
                case Direction.None:
                    {
                        return Vector3.up;
                    }
                case Direction.Px:
                    {
                        // Equality, not a bit test: with includeTile Empty, a neighbour that also
                        // carries a player or enemy bit is passed over.
                        if (_mapTile[indexX + 1, indexZ] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX + 1), 0, IndexToPositionZ(indexZ));
                        }
                        else if (_mapTile[indexX + 1, indexZ - 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX + 1), 0, IndexToPositionZ(indexZ - 1));
                        }
                        else if (_mapTile[indexX + 1, indexZ + 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX + 1), 0, IndexToPositionZ(indexZ + 1));
                        }
                        else
                        {
                            return Vector3.up;
                        }
                    }
                case Direction.Mx:
                    {
                        if (_mapTile[indexX - 1, indexZ] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX - 1), 0, IndexToPositionZ(indexZ));
                        }
                        else if (_mapTile[indexX - 1, indexZ + 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX - 1), 0, IndexToPositionZ(indexZ + 1));
                        }
                        else if (_mapTile[indexX - 1, indexZ - 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX - 1), 0, IndexToPositionZ(indexZ - 1));
                        }
                        else
                        {
                            return Vector3.up;
                        }
                    }
                case Direction.Pz:
                    {
                        if (_mapTile[indexX, indexZ + 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX), 0, IndexToPositionZ(indexZ + 1));
                        }
                        else if (_mapTile[indexX + 1, indexZ + 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX + 1), 0, IndexToPositionZ(indexZ + 1));
                        }
                        else if (_mapTile[indexX - 1, indexZ + 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX - 1), 0, IndexToPositionZ(indexZ + 1));
                        }
                        else
                        {
                            return Vector3.up;
                        }
                    }
                case Direction.Mz:
                    {
                        if (_mapTile[indexX, indexZ - 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX), 0, IndexToPositionZ(indexZ - 1));
                        }
                        else if (_mapTile[indexX - 1, indexZ - 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX - 1), 0, IndexToPositionZ(indexZ - 1));
                        }
                        else if (_mapTile[indexX + 1, indexZ - 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX + 1), 0, IndexToPositionZ(indexZ - 1));
                        }
                        else
                        {
                            return Vector3.up;
                        }
                    }
                case Direction.PxPz:
                    {
                        if (_mapTile[indexX + 1, indexZ + 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX + 1), 0, IndexToPositionZ(indexZ + 1));
                        }
                        else if (_mapTile[indexX + 1, indexZ] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX + 1), 0, IndexToPositionZ(indexZ));
                        }
                        else if (_mapTile[indexX, indexZ + 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX), 0, IndexToPositionZ(indexZ + 1));
                        }
                        else
                        {
                            return Vector3.up;
                        }
                    }
                case Direction.PxMz:
                    {
                        if (_mapTile[indexX + 1, indexZ - 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX + 1), 0, IndexToPositionZ(indexZ - 1));
                        }
                        else if (_mapTile[indexX, indexZ - 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX), 0, IndexToPositionZ(indexZ - 1));
                        }
                        else if (_mapTile[indexX + 1, indexZ] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX + 1), 0, IndexToPositionZ(indexZ));
                        }
                        else
                        {
                            return Vector3.up;
                        }
                    }
                case Direction.MxPz:
                    {
                        if (_mapTile[indexX - 1, indexZ + 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX - 1), 0, IndexToPositionZ(indexZ + 1));
                        }
                        else if (_mapTile[indexX, indexZ + 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX), 0, IndexToPositionZ(indexZ + 1));
                        }
                        else if (_mapTile[indexX - 1, indexZ] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX - 1), 0, IndexToPositionZ(indexZ));
                        }
                        else
                        {
                            return Vector3.up;
                        }
                    }
                case Direction.MxMz:
                    {
                        if (_mapTile[indexX - 1, indexZ - 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX - 1), 0, IndexToPositionZ(indexZ - 1));
                        }
                        else if (_mapTile[indexX - 1, indexZ] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX - 1), 0, IndexToPositionZ(indexZ));
                        }
                        else if (_mapTile[indexX, indexZ - 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX), 0, IndexToPositionZ(indexZ - 1));
                        }
                        else
                        {
                            return Vector3.up;
                        }
                    }
            }

            // Reached only for a value outside the listed cases, since every listed case returns
            // on its own.
            return Vector3.up;
        }
        else
        {
            // Same three candidates per heading as the branch above, with the two flanks checked
            // in the opposite order.
            switch (dir)
            {
                case Direction.None:
                    {
                        return Vector3.up;
                    }
                case Direction.Px:
                    {
                        if (_mapTile[indexX + 1, indexZ] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX + 1), 0, IndexToPositionZ(indexZ));
                        }
                        else if (_mapTile[indexX + 1, indexZ + 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX + 1), 0, IndexToPositionZ(indexZ + 1));
                        }
                        else if (_mapTile[indexX + 1, indexZ - 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX + 1), 0, IndexToPositionZ(indexZ - 1));
                        }
                        else
                        {
                            return Vector3.up;
                        }
                    }
                case Direction.Mx:
                    {
                        if (_mapTile[indexX - 1, indexZ] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX - 1), 0, IndexToPositionZ(indexZ));
                        }
                        else if (_mapTile[indexX - 1, indexZ - 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX - 1), 0, IndexToPositionZ(indexZ - 1));
                        }
                        else if (_mapTile[indexX - 1, indexZ + 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX - 1), 0, IndexToPositionZ(indexZ + 1));
                        }
                        else
                        {
                            return Vector3.up;
                        }
                    }
                case Direction.Pz:
                    {
                        if (_mapTile[indexX, indexZ + 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX), 0, IndexToPositionZ(indexZ + 1));
                        }
                        else if (_mapTile[indexX - 1, indexZ + 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX - 1), 0, IndexToPositionZ(indexZ + 1));
                        }
                        else if (_mapTile[indexX + 1, indexZ + 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX + 1), 0, IndexToPositionZ(indexZ + 1));
                        }
                        else
                        {
                            return Vector3.up;
                        }
                    }
                case Direction.Mz:
                    {
                        if (_mapTile[indexX, indexZ - 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX), 0, IndexToPositionZ(indexZ - 1));
                        }
                        else if (_mapTile[indexX + 1, indexZ - 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX + 1), 0, IndexToPositionZ(indexZ - 1));
                        }
                        else if (_mapTile[indexX - 1, indexZ - 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX - 1), 0, IndexToPositionZ(indexZ - 1));
                        }
                        else
                        {
                            return Vector3.up;
                        }
                    }
                case Direction.PxPz:
                    {
                        if (_mapTile[indexX + 1, indexZ + 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX + 1), 0, IndexToPositionZ(indexZ + 1));
                        }
                        else if (_mapTile[indexX, indexZ + 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX), 0, IndexToPositionZ(indexZ + 1));
                        }
                        else if (_mapTile[indexX + 1, indexZ] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX + 1), 0, IndexToPositionZ(indexZ));
                        }
                        else
                        {
                            return Vector3.up;
                        }
                    }
                case Direction.PxMz:
                    {
                        if (_mapTile[indexX + 1, indexZ - 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX + 1), 0, IndexToPositionZ(indexZ - 1));
                        }
                        else if (_mapTile[indexX + 1, indexZ] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX + 1), 0, IndexToPositionZ(indexZ));
                        }
                        else if (_mapTile[indexX, indexZ - 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX), 0, IndexToPositionZ(indexZ - 1));
                        }
                        else
                        {
                            return Vector3.up;
                        }
                    }
                case Direction.MxPz:
                    {
                        if (_mapTile[indexX - 1, indexZ + 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX - 1), 0, IndexToPositionZ(indexZ + 1));
                        }
                        else if (_mapTile[indexX - 1, indexZ] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX - 1), 0, IndexToPositionZ(indexZ));
                        }
                        else if (_mapTile[indexX, indexZ + 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX), 0, IndexToPositionZ(indexZ + 1));
                        }
                        else
                        {
                            return Vector3.up;
                        }
                    }
                case Direction.MxMz:
                    {
                        if (_mapTile[indexX - 1, indexZ - 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX - 1), 0, IndexToPositionZ(indexZ - 1));
                        }
                        else if (_mapTile[indexX, indexZ - 1] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX), 0, IndexToPositionZ(indexZ - 1));
                        }
                        else if (_mapTile[indexX - 1, indexZ] == includeTile)
                        {
                            return new Vector3(IndexToPositionX(indexX - 1), 0, IndexToPositionZ(indexZ));
                        }
                        else
                        {
                            return Vector3.up;
                        }
                    }
            }

            return Vector3.up;
        }
    }

    Direction GetIndexDirection(int indexX, int indexZ, Vector3 direction)
    {
        // Normalize includes y, so a heading with a vertical part has shorter x and z components.
        // A zero or purely vertical vector gives no step and so None.
        direction.Normalize();

        // Steps one world unit from the tile's position and rounds back to an index, so an axis
        // moves only when its normalized component exceeds about 0.5 in size. (1, 0, 1) becomes
        // about (0.71, 0, 0.71) and gives PxPz; (1, 0, 0.3) becomes about (0.96, 0, 0.29) and
        // gives Px. Headings within about 30° of an axis are therefore straight, and those between
        // about 30° and 60° are diagonal.
        float nextX = IndexToPositionX(indexX) + direction.x;        
        float nextZ = IndexToPositionZ(indexZ) + direction.z;

        int nextIndexX = PositionToIndexX(nextX);
        int nextIndexZ = PositionToIndexZ(nextZ);                
        
        // Comparing the stepped index with the start gives the sign on each axis. The nine sign
        // combinations map one to one onto the Direction values.
        if (indexX > nextIndexX)
        {                        
            if (indexZ > nextIndexZ)
            {
                // -x -z
                return Direction.MxMz;                
            }
            else if (indexZ < nextIndexZ)
            {
                // -x +z
                return Direction.MxPz;                
            }
            else
            {
                // -x
                return Direction.Mx;                
            }
        }
        else if (indexX < nextIndexX)
        {
            if (indexZ > nextIndexZ)
            {
                // +x -z
                return Direction.PxMz;
            }
            else if (indexZ < nextIndexZ)
            {
                // +x +z
                return Direction.PxPz;                
            }
            else
            {
                // +x
                return Direction.Px;                
            }
        }
        else
        {
            if (indexZ > nextIndexZ)
            {
                // -z
                return Direction.Mz;                
            }
            else if (indexZ < nextIndexZ)
            {
                // +z
                return Direction.Pz;                
            }
            else
            {
                // None
                return Direction.None;
            }
        }
    }

    /// <summary>
    /// As in the FindTile overload, the int z position is widened to float before it is rounded to
    /// an index.
    /// </summary>
    public Vector3 FindEmptyTile(float positionX, int positionZ, int range)
    {
        return FindEmptyTile(PositionToIndexX(positionX), PositionToIndexZ(positionZ), range);
    }

    /// <summary>
    /// Uses the same clamped window and scan order as FindTile but requires exact equality with
    /// Empty. Tiles carrying a player, enemy or building bit are skipped, and so are obstacles.
    /// </summary>
    public Vector3 FindEmptyTile(int indexX, int indexZ, int range)
    {
        int minX = indexX - range;
        if (minX < 0)
        {
            minX = 0;
        }

        int maxX = indexX + range;
        if (maxX > _widthX)
        {
            maxX = _widthX;
        }

        int minZ = indexZ - range;
        if (minZ < 0)
        {
            minZ = 0;
        }

        int maxZ = indexZ + range;
        if (maxZ > _heightZ)
        {
            maxZ = _heightZ;
        }

        for (int x = minX; x < maxX; ++x)
        {
            for (int z = minZ; z < maxZ; ++z)
            {
                if (_mapTile[x, z] == TileState.Empty)
                {
                    return new Vector3(IndexToPositionX(x), 0, IndexToPositionZ(z));
                }
            }
        }

        // Vector3.up again means no purely Empty tile lay inside the window.
        return Vector3.up;
    }
    #endregion

    /// <summary>
    /// Unity calls OnDestroy when the object is destroyed; this clears the flag but leaves the grid
    /// array as it was.
    /// </summary>
    void OnDestroy()
    {
        _isInit = false;
    }
}
