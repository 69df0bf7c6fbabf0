/*
 * Runs an A* search over the tile map grid, reachable through the static Instance set in Awake.
 * GetPath moves a start or end on a Steps tile up one row, then searches eight directions, with
 * every step costing 1 and Manhattan distance as the heuristic. It records each point's
 * predecessor in cameFrom and best cost in costSoFar, then walks predecessors back from the end to
 * build a start-to-end list. Points off the map but within ExtendedRange columns to either side or
 * rows above count as passable, and null is returned when the end is not reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PathFinder : MonoBehaviour
{
    public static PathFinder Instance;

    private int width;
    private int height;
    private Tile startNode;
    private Tile endNode;
    public DTileMap tileMap;

    List<Vector3> ourPath;
    
    
    /// <summary>
    /// Both are public and cleared at the start of each GetPath, so they hold the last search's
    /// results until the next call.
    /// </summary>
    public Dictionary<Point, Point> cameFrom = new Dictionary<Point, Point>();
    public Dictionary<Point, int> costSoFar = new Dictionary<Point, int>();

    public Point start;
    public Point end;

    /// <summary>
    /// Margin, in tiles, the search may use beyond the left, right and top edges of the map.
    /// </summary>
    public Point ExtendedRange = new Point(10, 10);

    // possible directions to check
    static readonly Point[] Directions = new[] {
                                                 new Point(0, 1),
                                                 new Point(1, 0),
                                                 new Point(0, -1),
                                                 new Point(-1, 0),
                                                 new Point(1, 1),
                                                 new Point(1, -1),
                                                 new Point(-1, -1),
                                                 new Point(-1, 1)
                                             };

    // Use this for initialization
    void Awake() {
        Instance = this;
    }

    public bool work;

    /// <summary>
    /// The extended check allows X from -ExtendedRange.X to size_x + ExtendedRange.X - 1 and Y from
    /// 0 to size_y + ExtendedRange.Y - 1, so there is no margin below row 0.
    /// </summary>
    public bool IsInBounds(Point p, bool extendedCheck = false)
    {
        if (extendedCheck)
        {
            return (-ExtendedRange.X <= p.X) && p.X < tileMap.size_x + ExtendedRange.X && 0 <= p.Y && p.Y < tileMap.size_y + ExtendedRange.Y; ;
        }
        return 0 <= p.X && p.X < tileMap.size_x && 0 <= p.Y && p.Y < tileMap.size_y;
    }

    private bool Passable(Point pos)
    {
        // Points outside the map have no tile, so they are treated as open.
        if (!IsInBounds(pos))
        {
            return true;
        }
        return tileMap.map_data[pos.X, pos.Y].IsPassable();

    }

    // disallows travelling down to the player from the ladder
    private bool SpecialCaseTest(Point pos, Point nextPos)
    {
        if (IsInBounds(pos) && IsInBounds(nextPos))
        {
            Tile thisTile = tileMap.map_data[pos.X, pos.Y];
            // Blocks only the step straight down from a StepsEnd tile; diagonal moves down from it
            // are still allowed.
            if (thisTile.GetTileType() == TileType.StepsEnd && nextPos.X == pos.X && nextPos.Y == pos.Y - 1)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Every move, diagonals included, costs 1.
    /// </summary>
    private int Cost(Point location, Point otherLocation)
    {
        return 1;
    }

    /// <summary>
    /// http://www.redblobgames.com/pathfinding/a-star/implementation.html
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    private IEnumerable<Point> Neighbors(Point pos)
    {
        foreach (var d in Directions)
        {
            Point nextPos = new Point(pos.X + d.X, pos.Y + d.Y);
            // A neighbour must lie in the extended bounds, be passable and not be the step
            // straight down from a StepsEnd tile.
            if (IsInBounds(nextPos, true) && Passable(nextPos) && SpecialCaseTest(pos, nextPos))
            {
                yield return nextPos;
            }
        }
    }

    /// <summary>
    /// Example: from (2, 3) to (5, 1) gives 3 + 2 = 5.
    /// </summary>
    public int Heuristic(Point a, Point b)
    {
        return Mathf.Abs(a.X - b.X) + Mathf.Abs(a.Y - b.Y);
    }

    /// <summary>
    /// http://www.redblobgames.com/pathfinding/a-star/implementation.html
    /// </summary>
    /// <returns></returns>
    public List<Point> GetPath(Point start, Point end)
    {
        // The shift applies only when both points and the rows above them are inside the map data,
        // so a Steps tile on the top row is left as it is.
        if (tileMap.isWithinMapData(start.X, start.Y) && tileMap.isWithinMapData(end.X, end.Y) && tileMap.isWithinMapData(start.X, start.Y + 1) && tileMap.isWithinMapData(end.X, end.Y + 1))
        {
            if (tileMap.map_data[start.X, start.Y].GetTileType() == TileType.Steps)
            {
                start.Y = start.Y + 1;
            }
            if (tileMap.map_data[end.X, end.Y].GetTileType() == TileType.Steps)
            {
                end.Y = end.Y + 1;
            }
        }
        bool pathFound = false;

        PriorityQueue<Point> frontier = new PriorityQueue<Point>();
        cameFrom.Clear();
        costSoFar.Clear();
        frontier.Enqueue(start, 0);
        cameFrom.Add(start, start);
        costSoFar.Add(start, 0);

        while (frontier.Count > 0)
        {
            Point current = frontier.Dequeue();

            if (current.Equals(end))
            {
                pathFound = true;
                break;
            }

            foreach (Point next in Neighbors(current))
            {
                int newCost = costSoFar[current] + Cost(current, next);
                // A point is queued again whenever a cheaper cost to it is found; its older queue
                // entries stay and, when dequeued, only rescan neighbours using the updated best
                // cost.
                if (!costSoFar.ContainsKey(next) || newCost < costSoFar[next])
                {
                    costSoFar[next] = newCost;
                    // Example: a neighbour reached at cost 3 and 4 tiles from the end in Manhattan
                    // distance gets priority 7.
                    int priority = newCost + Heuristic(next, end);
                    frontier.Enqueue(next, priority);
                    cameFrom[next] = current;
                }
            }
        }
        if (pathFound)
        {
            // get path and return it
            bool somethingWrong = false;
            List<Point> path = new List<Point>();

            // Walks cameFrom back from the end, adding each point, and stops once the start has
            // been added or a point has no recorded predecessor.
            Point curr = end;
            int count = 0;
            while (!somethingWrong)
            {
                count++;
                path.Add(curr);
                if (cameFrom.ContainsKey(curr))
                {
                    curr = cameFrom[curr];
                    if (curr.X == start.X && curr.Y == start.Y)
                    {
                        path.Add(curr);
                        somethingWrong = true;
                    }
                }
                else
                {
                    somethingWrong = true;
                }
                if (count == 1000)
                {
                    somethingWrong = false;
                }
            }
            // Reversing puts the start first; when a Steps shift happened, the raised points are
            // the ones at the ends.
            path.Reverse();
            return path;
        }
        else
        {
            return null;
        }
    }
}
