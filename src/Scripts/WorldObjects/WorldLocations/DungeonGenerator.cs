/*
 * Builds a grid maze with rectangular rooms and places one prefab per grid cell under this object.
 * Awake seeds a random source from the position, sizes the grid, links each cell to its
 * neighbours, and walls off the border except for one exit in the middle of each side.
 * GenerateMazeLayout then runs on a thread-pool thread: it stamps rooms that do not overlap, opens
 * a doorway in each room's wall, and carves passages with recursive depth-first walks until no
 * unvisited cell remains. It finally queues a coroutine on the main-thread queue that spawns the
 * cell prefabs one per frame, and IsRebuilding stays true until that coroutine ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.World.Terrain.Common;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.WorldLocations
{
    /// <summary>
    /// With this attribute Awake also runs in the editor, so the layout is generated outside play
    /// mode too; ClearDungeon removes the spawned children.
    /// </summary>
    [ExecuteInEditMode]
    public class DungeonGenerator : WorldLocationObject
    {
        /// <summary>
        /// Rectangle in grid cells: X and Y are the cell with the lowest indices, and it covers X
        /// to X+Width-1 and Y to Y+Height-1; North is +Y in the tile links.
        /// </summary>
        private class DungeonPlace
        {
            public int Width;
            public int Height;
            public int X;

            public int Y;

            public DungeonPlace(int posx, int posy, int width, int height)
            {
                Width = width;
                Height = height;
                X = posx;
                Y = posy;
            }

            /// <summary>
            /// Reports overlap by testing each cell of otherPlace against this rectangle and
            /// returns on the first shared cell. Touching edges don't count: a place on columns 2–4
            /// is not blocked by one starting at column 5. An otherPlace of zero width or height
            /// never blocks.
            /// </summary>
            public bool IsBlockedBy(DungeonPlace otherPlace)
            {
                for (var x = otherPlace.X; x < otherPlace.X + otherPlace.Width; x++)
                for (var y = otherPlace.Y; y < otherPlace.Y + otherPlace.Height; y++)
                    if (x >= X && x < X + Width && y >= Y && y < Y + Height)
                        return true;
                return false;
            }
        }

        private class Room : DungeonPlace
        {
            public Room(int posx, int posy, int width, int height) : base(posx, posy, width, height)
            {
            }
        }

        /// <summary>
        /// One grid cell. A link is null where the cell lies on the grid border, and Ost links to
        /// x+1.
        /// </summary>
        private class Tile
        {
            /// <summary>
            /// Set both for cells the maze walk has reached and for cells it must never enter
            /// (border walls, room cells), so GetNeighbours(true) treats both alike.
            /// </summary>
            public bool HasBeenVisited;
            public ETileType TileType;
            public readonly int X;
            public readonly int Y;
            public Tile South, North, West, Ost;

            /// <summary>
            /// TraverseTile sets exits in pairs, and InitTileArray adds one outward exit on the
            /// middle border cell of each side; InstantiateTile derives the prefab and rotation
            /// from these flags alone.
            /// </summary>
            public bool HasSouthExit, HasNorthExit, HasWestExit, HasOstExit;
            public Tile(int x, int y)
            {
                X = x;
                Y = y;

                TileType = ETileType.None;
                HasBeenVisited = false;
            }

            /// <summary>
            /// Returns a new dictionary keyed by direction that skips null links and, with
            /// unvisitedOnly, visited cells; an empty result means the cell has nowhere left to go.
            /// </summary>
            public Dictionary<EDirection, Tile> GetNeighbours(bool unvisitedOnly = false)
            {
                var neighbours = new Dictionary<EDirection, Tile>();

                if (South != null)
                {
                    if (!South.HasBeenVisited || !unvisitedOnly)
                        neighbours.Add(EDirection.South, South);
                }

                if (West != null)
                {
                    if (!West.HasBeenVisited || !unvisitedOnly)
                        neighbours.Add(EDirection.West, West);
                }

                if (North != null)
                {
                    if (!North.HasBeenVisited || !unvisitedOnly)
                        neighbours.Add(EDirection.North, North);
                }

                if (Ost != null)
                {
                    if (!Ost.HasBeenVisited || !unvisitedOnly)
                        neighbours.Add(EDirection.Ost, Ost);
                }

                return neighbours;
            }
        }

        private enum EDirection
        {
            South,
            North,
            West,
            Ost
        }

        private enum ETileType
        {
            None,
            Empty,
            Room,
            Wall,
            Corridor,
            Block,
            Corner,
            ThreeWay,
            FourWay,
            DeadEnd
        }

        /// <summary>
        /// MaxSizeX and MaxSizeY are exclusive upper bounds for the grid size in InitializeBounds;
        /// a value below 7 makes System.Random.Next throw, and 7 always gives 7.
        /// </summary>
        public int MaxSizeX;
        public int MaxSizeY;
        /// <summary>
        /// TraverseTile keeps the current direction only when a roll of 0–99 exceeds this value, so
        /// 30 keeps it about 69% of the time and 99 or more never does.
        /// </summary>
        public int Randomness;

        public GameObject RoomPrefab;

        public GameObject WallPrefab;

        public GameObject CorridorPrefab;

        public GameObject BlockPrefab;
        public GameObject CornerPrefab;

        public GameObject ThreeWayPrefab;

        public GameObject FourWayPrefab;

        public GameObject DeadEndPrefab;


        /// <summary>
        /// World size of one grid cell; both prefab placement and IsTerrainBlocked scale the grid
        /// by it.
        /// </summary>
        public float Offset;
        private Tile[,] _tileArray;
        private List<DungeonPlace> _dungeonPlaces;
        /// <summary>
        /// Holds prefabs only for the cell types chosen from exits; Room and Wall cells use
        /// RoomPrefab and WallPrefab directly.
        /// </summary>
        private Dictionary<ETileType, GameObject> _tiles;

        public void ClearDungeon()
        {
            // Children are collected into a list first so they are not destroyed while the
            // transform is being enumerated; DestroyImmediate removes them at once, in the editor
            // too.
            var goChildren = transform.Cast<Transform>().Select(child => child.gameObject).ToList();
            goChildren.ForEach(DestroyImmediate);
        }

        /// <summary>
        /// Order matters: the bounds set SizeX and SizeY, which InitTileArray needs to size the
        /// grid, before the layout is queued. This rnd and the one in InitializeBounds come from
        /// the same position, so with level information they produce the same sequence.
        /// </summary>
        public override void Awake()
        {
            base.Awake();

            var rnd = GetRandom(transform.position);
            InitializeBounds(transform.position);
            InitTileArray();

            GenerateDungeon(rnd);

            // Bosses spawn at the dungeon's own transform, which is the centre of the grid.
            BossEnemySpawnPoint = transform;
        }

        /// <summary>
        /// Uses its own source seeded from the position, so the size depends only on where the
        /// dungeon is; for example, MaxSizeX 12 yields a SizeX from 7 to 11.
        /// </summary>
        public void InitializeBounds(Vector3 position)
        {
            var rnd = GetRandom(position);
            
            SizeX = rnd.Next(7, MaxSizeX);
            SizeY = rnd.Next(7, MaxSizeY);
        }

        /// <summary>
        /// Unlike the base check, no wobble is applied and the rectangle is the grid's inclusive
        /// world extent: SizeX 10 and Offset 4 block x within 20 units of the centre.
        /// </summary>
        public override bool IsTerrainBlocked(Vector2 locationPosition, Vector3 worldPosition)
        {
            return worldPosition.x >= locationPosition.x - SizeX * Offset / 2 &&
                   worldPosition.x <= locationPosition.x + SizeX * Offset / 2 &&
                   worldPosition.y >= locationPosition.y + -(SizeY * Offset / 2) &&
                   worldPosition.y <= locationPosition.y + SizeY * Offset / 2;
        }

        /// <summary>
        /// Without level information the source is unseeded, and the layout then differs on every
        /// run. With it, the position is shifted by the world iteration so repeated world copies
        /// map to one seed. For example, x 3, y 5, seed 7 gives seed 33; the origin gives the
        /// world's seed.
        /// </summary>
        private System.Random GetRandom(Vector3 position)
        {
            var rnd = new System.Random();
            
            if (RuntimeGlobals.LevelInformation != null)
            {
                var worldPosition = (Vector2)position;

                worldPosition.x += RuntimeGlobals.LevelInformation.WorldIterationX * WorldController.IterationBorderX;
                worldPosition.y += RuntimeGlobals.LevelInformation.WorldIterationY * WorldController.IterationBorderY;

                rnd = new System.Random((int)(worldPosition.x * WorldController.Seed + worldPosition.y) + WorldController.Seed);
            }
            return rnd;
        }

        /// <summary>
        /// Must run after InitializeBounds. It creates every Tile and then links neighbours. A cell
        /// on the grid edge gets no link on that side and becomes a visited Wall instead, unless it
        /// is the middle cell of that side (x = SizeX/2 on south and north, y = SizeY/2 on west and
        /// Ost), which gets an exit leading out. With SizeX 9 the south and north openings are at x
        /// 4.
        /// </summary>
        public void InitTileArray()
        {
            _tiles = new Dictionary<ETileType, GameObject>()
            {
                {ETileType.Block, BlockPrefab},
                {ETileType.Corner, CornerPrefab},
                {ETileType.Corridor, CorridorPrefab},
                {ETileType.ThreeWay, ThreeWayPrefab},
                {ETileType.FourWay, FourWayPrefab},
                {ETileType.DeadEnd, DeadEndPrefab}
            };

            _tileArray = new Tile[SizeX, SizeY];
            _dungeonPlaces = new List<DungeonPlace>();

            for (var x = 0; x < SizeX; x++)
            for (var y = 0; y < SizeY; y++)
                _tileArray[x, y] = new Tile(x, y);

            for (var x = 0; x < SizeX; x++)
            {
                for (var y = 0; y < SizeY; y++)
                {
                    var tile = _tileArray[x, y];

                    if (y >= 1)
                    {
                        tile.South = _tileArray[x, y - 1];
                    }
                    else
                    {
                        // The middle cell stays unvisited so the maze walk reaches it and joins
                        // the outside exit to the passages.
                        if (x == SizeX / 2)
                        {
                            tile.HasSouthExit = true;
                        }
                        else
                        {
                            tile.HasBeenVisited = true;
                            tile.TileType = ETileType.Wall;
                        }

                    }
                    if (x >= 1)
                    {
                        tile.West = _tileArray[x - 1, y];
                    }
                    else
                    {
                        if (y == SizeY / 2)
                        {
                            tile.HasWestExit = true;
                        }
                        else
                        {
                            tile.HasBeenVisited = true;
                            tile.TileType = ETileType.Wall;
                        }
                    }
                    if (y < SizeY - 1)
                    {
                        tile.North = _tileArray[x, y + 1];
                    }
                    else
                    {
                        if (x == SizeX / 2)
                        {
                            tile.HasNorthExit = true;
                        }
                        else
                        {
                            tile.HasBeenVisited = true;
                            tile.TileType = ETileType.Wall;
                        }
                    }

                    if (x < SizeX - 1)
                    {
                        tile.Ost = _tileArray[x + 1, y];
                    }
                    else
                    {
                        if (y == SizeY / 2)
                        {
                            tile.HasOstExit = true;
                        }
                        else
                        {
                            tile.HasBeenVisited = true;
                            tile.TileType = ETileType.Wall;
                        }
                    }
                }
            }
        }

        public void GenerateDungeon(System.Random rnd)
        {
            ThreadPool.QueueUserWorkItem(a =>
            {
                GenerateMazeLayout(rnd);
            });
        }

        private void GenerateMazeLayout(System.Random random)
        {
            // Twenty attempts are made, and a room is kept only if it overlaps no room kept so
            // far. The first room is always kept, so the dungeon has 1 to 20 rooms depending on
            // the seed.
            for (var i = 0; i < 20; i++)
            {
                var room = GenerateRandomRoom(random);

                if (_dungeonPlaces.All(dp => !dp.IsBlockedBy(room)))
                {
                    AddRoom(room);
                    _dungeonPlaces.Add(room);
                }
            }

            // Opens one doorway per room: a random non-corner wall cell that still has an
            // unvisited neighbour becomes Empty and unvisited, so the maze walk passes through it
            // and links the room to the passages. Because it is Empty it later spawns nothing,
            // which leaves a gap in the wall.
            foreach (var place in _dungeonPlaces)
            {
                var startPoint = GetTiles(place, ETileType.Wall, true).Where(t => t.GetNeighbours(true).Count > 0).ToList().RandomItem(random);
                
                if (startPoint != null)
                {
                    startPoint.HasBeenVisited = false;
                    startPoint.TileType = ETileType.Empty;
                }
            }

            // Each walk reaches only the cells connected through unvisited cells, so the scan
            // restarts from the first unvisited cell in column order until none remain; separated
            // regions each get their own maze.
            for (var field = GetFirstUnvisitedTile(); field != null; field = GetFirstUnvisitedTile())
            {
                TraverseTile(field, random, GetRandomDirection(random));
            }
            
            // Instantiate and StartCoroutine have to run on Unity's main thread, so spawning is
            // handed over through the shared queue under its lock. IsRebuilding is set before
            // enqueueing, so it is already true when the coroutine can start.
            lock (TerrainTaskManager.MainThreadQueue)
            {
                IsRebuilding = true;
                TerrainTaskManager.MainThreadQueue.Enqueue(() =>
                {						
                    StartCoroutine(InstantiateTiles());
                });
            }
        }

        /// <summary>
        /// Maps a draw of 0–3 to one of the four directions; this sets the preferred direction for
        /// the first step of each walk.
        /// </summary>
        private EDirection GetRandomDirection(System.Random random)
        {
            var randomizer = random.Next(0, 4);
            switch (randomizer)
            {
                case 0:
                    return EDirection.North;
                case 1:
                    return EDirection.Ost;
                case 2:
                    return EDirection.South;
                case 3:
                    return EDirection.West;
                default:
                    return EDirection.South;
            }
        }

        /// <summary>
        /// Recursive depth-first carve: it marks the cell, then, while the cell has unvisited
        /// neighbours, picks one, opens a passage both ways and recurses into it with that
        /// direction preferred. Neighbours are re-read after each recursion because the nested walk
        /// may already have visited them.
        /// </summary>
        private void TraverseTile(Tile field, System.Random random, EDirection preferredDirection)
        {
            field.HasBeenVisited = true;

            for (var neighbours = field.GetNeighbours(true); neighbours.Count > 0; neighbours = field.GetNeighbours(true))
            {
                EDirection direction;

                if (random.Next(0, 100) > Randomness && neighbours.Keys.Contains(preferredDirection))
                {
                    direction = preferredDirection;
                }
                else
                {
                    var randomizer = random.Next(0, neighbours.Count);
                    direction = neighbours.Keys.ToArray()[randomizer];
                }
                
                // Both cells get the matching exit because InstantiateTile reads only a cell's own
                // flags when it chooses that cell's shape.
                switch (direction)
                {
                    case EDirection.South:
                        neighbours[direction].HasNorthExit = true;
                        field.HasSouthExit = true;
                        break;
                    case EDirection.North:
                        neighbours[direction].HasSouthExit = true;
                        field.HasNorthExit = true;
                        break;
                    case EDirection.West:
                        neighbours[direction].HasOstExit = true;
                        field.HasWestExit = true;
                        break;
                    case EDirection.Ost:
                        neighbours[direction].HasWestExit = true;
                        field.HasOstExit = true;
                        break;
                }

                // Passing the chosen direction makes the next cell prefer to continue straight, so
                // corridors grow longer as Randomness drops.
                TraverseTile(neighbours[direction], random, direction);
            }
        }

        /// <summary>
        /// Spawns the prefab for one cell at its world position and parents it to this object.
        /// Empty cells (room interiors and doorways) spawn nothing, and cells not marked Room or
        /// Wall get a prefab chosen from their exits.
        /// </summary>
        private void InstantiateTile(Tile field)
        {
            ETileType tileType;
            Quaternion rotation;
            switch (field.TileType)
            {
                case ETileType.Empty:
                    return;
                case ETileType.Room:
                    var room = Instantiate(RoomPrefab,
                        new Vector3(transform.position.x + (field.X + 0.5f) * Offset - SizeX * Offset / 2,
                            transform.position.y + (field.Y + 0.5f) * Offset - SizeY * Offset / 2, transform.position.z),
                        Quaternion.identity);
                    room.transform.parent = gameObject.transform;
                    return;
                case ETileType.Wall:
                    var wall = Instantiate(WallPrefab,
                        new Vector3(transform.position.x + (field.X + 0.5f) * Offset - SizeX * Offset / 2,
                            transform.position.y + (field.Y + 0.5f) * Offset - SizeY * Offset / 2, transform.position.z),
                        Quaternion.identity);
                    wall.transform.parent = gameObject.transform;
                    return;
                default:
                    // The tests run from most exits to fewest, so a cell with three exits never
                    // falls through to a corridor or corner test. The rotations imply base prefabs
                    // that open east-south-west (ThreeWay), east-west (Corridor), south-west
                    // (Corner) and west (DeadEnd); +90 about Z turns west to south and south to
                    // east. A cell with no exits gets Block.
                    if (field.HasNorthExit && field.HasOstExit && field.HasSouthExit && field.HasWestExit)
                    {
                        tileType = ETileType.FourWay;
                        rotation = Quaternion.identity;
                    }
                    else if (field.HasNorthExit && field.HasSouthExit && field.HasOstExit)
                    {
                        tileType = ETileType.ThreeWay;
                        rotation = Quaternion.AngleAxis(90, Vector3.forward);
                    }
                    else if (field.HasNorthExit && field.HasSouthExit && field.HasWestExit)
                    {
                        tileType = ETileType.ThreeWay;
                        rotation = Quaternion.AngleAxis(-90, Vector3.forward);
                    }
                    else if (field.HasOstExit && field.HasSouthExit && field.HasWestExit)
                    {
                        tileType = ETileType.ThreeWay;
                        rotation = Quaternion.AngleAxis(0, Vector3.forward);
                    }
                    else if (field.HasOstExit && field.HasNorthExit && field.HasWestExit)
                    {
                        tileType = ETileType.ThreeWay;
                        rotation = Quaternion.AngleAxis(180, Vector3.forward);
                    }
                    else if (field.HasNorthExit && field.HasSouthExit)
                    {
                        tileType = ETileType.Corridor;
                        rotation = Quaternion.AngleAxis(90, Vector3.forward);
                    }
                    else if (field.HasOstExit && field.HasWestExit)
                    {
                        tileType = ETileType.Corridor;
                        rotation = Quaternion.AngleAxis(0, Vector3.forward);
                    }
                    else if (field.HasSouthExit && field.HasWestExit)
                    {
                        tileType = ETileType.Corner;
                        rotation = Quaternion.AngleAxis(0, Vector3.forward);
                    }
                    else if (field.HasNorthExit && field.HasWestExit)
                    {
                        tileType = ETileType.Corner;
                        rotation = Quaternion.AngleAxis(-90, Vector3.forward);
                    }
                    else if (field.HasOstExit && field.HasNorthExit)
                    {
                        tileType = ETileType.Corner;
                        rotation = Quaternion.AngleAxis(180, Vector3.forward);
                    }
                    else if (field.HasOstExit && field.HasSouthExit)
                    {
                        tileType = ETileType.Corner;
                        rotation = Quaternion.AngleAxis(90, Vector3.forward);
                    }
                    else if (field.HasOstExit)
                    {
                        tileType = ETileType.DeadEnd;
                        rotation = Quaternion.AngleAxis(180, Vector3.forward);
                    }
                    else if (field.HasWestExit)
                    {
                        tileType = ETileType.DeadEnd;
                        rotation = Quaternion.AngleAxis(0, Vector3.forward);
                    }
                    else if (field.HasSouthExit)
                    {
                        tileType = ETileType.DeadEnd;
                        rotation = Quaternion.AngleAxis(90, Vector3.forward);
                    }
                    else if (field.HasNorthExit)
                    {
                        tileType = ETileType.DeadEnd;
                        rotation = Quaternion.AngleAxis(-90, Vector3.forward);
                    }
                    else
                    {
                        tileType = ETileType.Block;
                        rotation = Quaternion.AngleAxis(0, Vector3.forward);
                    }

                    // Centres the grid on this object: cell X sits at (X + 0.5) * Offset - SizeX/2
                    // * Offset, so with SizeX 8 and Offset 10, cell 0 is at -35 and cell 7 at +35
                    // on x.
                    var tileObject = Instantiate(_tiles[tileType],
                        new Vector3(
                            transform.position.x + (field.X + 0.5f) * Offset - SizeX / 2f * Offset,
                            transform.position.y + (field.Y + 0.5f) * Offset - SizeY / 2f * Offset,
                            transform.position.z), rotation);
                    tileObject.transform.parent = gameObject.transform;
                    break;
            }
                    
        
        }

        /// <summary>
        /// Spawns one cell per frame, column by column, so a grid of SizeX × SizeY cells takes that
        /// many frames; IsRebuilding is cleared only after the last cell.
        /// </summary>
        IEnumerator InstantiateTiles()
        {
            for (int x = 0; x < SizeX; x++)
            {
                for (var y = 0; y < SizeY; y++)
                {
                    var tile = _tileArray[x, y];

                    InstantiateTile(tile);

                    yield return true;
                }
            }

            IsRebuilding = false;
        }


        /// <summary>
        /// Marks the whole room visited so the maze walks around it: the outer ring becomes Wall
        /// and the inside Empty. In a 3×3 room only the centre cell is Empty.
        /// </summary>
        private void AddRoom(Room room)
        {
            for (int x = room.X; x < room.X + room.Width; x++)
            {
                for (int y = room.Y; y < room.Y + room.Height; y++)
                {
                    _tileArray[x, y].TileType = ETileType.Empty;
                    _tileArray[x, y].HasBeenVisited = true;

                    if (x == room.X || y == room.Y || x == room.X + room.Width - 1 ||
                        y == room.Y + room.Height - 1)
                    {
                        _tileArray[x, y].TileType = ETileType.Wall;
                    }
                }
            }
        }

        /// <summary>
        /// Width lies in [3, SizeX/2) and posx in [2, SizeX - width - 2), so the room reaches at
        /// most column SizeX - 4 and leaves at least one open column on each side before the border
        /// walls. With SizeX 7, width is always 3 and posx 2, which covers columns 2–4. Both ranges
        /// stay valid for a SizeX of at least 7.
        /// </summary>
        private Room GenerateRandomRoom(System.Random random)
        {
            var width = random.Next(3, SizeX / 2);
            var height = random.Next(3, SizeY / 2);
            var posx = random.Next(2, SizeX - width - 2);
            var posy = random.Next(2, SizeY - height - 2);

            return new Room(posx, posy, width, height);
        }

        /// <summary>
        /// Lists the rectangle's cells in column order; noCorners skips its four corner cells so
        /// that a doorway always lies on a straight side.
        /// </summary>
        private List<Tile> GetTiles(DungeonPlace room, bool noCorners)
        {
            var list = new List<Tile>();

            for (int x = room.X; x < room.X + room.Width; x++)
            {
                for (int y = room.Y; y < room.Y + room.Height; y++)
                {
                    if (noCorners)
                    {
                        if (x == room.X && y == room.Y)
                            continue;
                        if (x == room.X + room.Width - 1 && y == room.Y)
                            continue;
                        if (x == room.X && y == room.Y + room.Height - 1)
                            continue;
                        if (x == room.X + room.Width - 1 && y == room.Y + room.Height - 1)
                            continue;
                    }
                    list.Add(_tileArray[x, y]);
                }
            }

            return list;
        }

        /// <summary>
        /// Scans column by column and returns null once every cell is visited, which ends the maze
        /// loop.
        /// </summary>
        private Tile GetFirstUnvisitedTile()
        {
            for (var x = 0; x < SizeX; x++)
            for (var y = 0; y < SizeY; y++)
                if (!_tileArray[x, y].HasBeenVisited)
                    return _tileArray[x, y];
            return null;
        }

        /// <summary>
        /// Returns the cells of a place that have the given type; after AddRoom, the Wall cells
        /// form the room's ring.
        /// </summary>
        private List<Tile> GetTiles(DungeonPlace room, ETileType type, bool noCorners)
        {
            return GetTiles(room, noCorners).Where(t => t.TileType == type).ToList();
        }
    }
}
