/*
 * Describes a rectangular room on a tile grid by its bottom-left corner and size, with derived
 * inclusive edges and centres used for overlap tests, the nearest-room search and stamping its
 * interior into a tile map. It also carries type tags, a colour and flags that other code reads
 * and sets.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class DRoom {
    public int left, bottom, width, height;
    public bool isConnected;

    public bool hasSkylight;
    public bool AddedCorridor;

    public RoomType RoomType;
    public BackgroundType BackgroundType;
    public CorridoorType CorridoorType;
    Color ourColour;

    /// <summary>
    /// Text which explains special nature of the room (typically because it holds an important prop or ethnetic)
    /// </summary>
    public string SpecialIdentifier = string.Empty;

    /// <summary>
    /// Inclusive edge: left 2 with width 5 gives right 6, the last occupied column.
    /// </summary>
    public int right {
        get { return left + width - 1; }
    }

    public int top {
        get { return bottom + height - 1; }
    }

    /// <summary>
    /// Integer division truncates, so left 2 and width 5 give 4, while Center keeps the half and
    /// gives 4.5.
    /// </summary>
    public int center_x {
        get { return left + width / 2; }
    }

    public int center_y {
        get { return bottom + height / 2; }
    }

    public Vector3 Center {
        get { return new Vector3(left + width / 2f, bottom + height / 2f,0); }
    }

    public void SetColour(Color c) {
        ourColour = c;
    }

    public Color GetColour() {
        return ourColour;
    }

    /// <summary>
    /// Rooms may share one edge row or column without colliding: with this.right 4 and other.left
    /// 4, the third test 4 &lt; 5 returns false; with other.left 3 it fails and the rooms can
    /// collide.
    /// </summary>
    public bool CollidesWith(DRoom other) {
        if (left > other.right - 1)
            return false;
        else if (top < other.bottom - 1)
            return false;
        else if (right < other.left + 1)
            return false;
        else if (bottom > other.top + 1)
            return false;

        return true;
    }


    /// <summary>
    /// Strict comparisons leave out the border tiles, the same cells ChangeBackgroundType skips.
    /// </summary>
    public bool isInsideRoom(int x, int y) {
        if (x > left && x < right && y > bottom && y < top) {
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// An empty list throws on the first index; if this room is the only entry it is returned; ties
    /// keep the earlier room because the comparison is strict.
    /// </summary>
    public DRoom FindClosestRoom(List<DRoom> allRooms) {
        DRoom closestRoom = allRooms[0];
        if (closestRoom == this && allRooms.Count > 1) {
            closestRoom = allRooms[1];
        }
        foreach (DRoom d in allRooms) {
            if (d == this) {
                continue;
            }

            Vector2 otherRoomPosition = new Vector2(d.center_x, d.center_y);
            if (Vector2.Distance(new Vector2(center_x, center_y), otherRoomPosition) < Vector2.Distance(new Vector2(center_x, center_y), new Vector2(closestRoom.center_x, closestRoom.center_y))) {
                closestRoom = d;
            }
        }

        return closestRoom;
    }

    public void ChangeBackgroundType(BackgroundType newType, DTileMap map) {
        BackgroundType = newType;
        for (int i = 1; i < width-1; i++) {
            for (int j = 1; j < height - 1; j++) {
                map.map_data[left+i, bottom+j].SetBackgroundType(BackgroundType);
                map.map_data[left + i, bottom + j].room = this;
            }
        }
    }
}
