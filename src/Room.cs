/*
 * Exposes a room's serialized number, house objects and connected rooms through read-only
 * properties.
 */
using UnityEngine;

public class Room : MonoBehaviour
{
    [SerializeField] private int roomNumber;
    /// <summary>
    /// SetUpLevel and Path.ConstructPath both read this array.
    /// </summary>
    [SerializeField] private HouseObject[] houseObjects;
    [SerializeField] private Room[] connectingRooms;

    public int RoomNumber
    {
        get { return roomNumber; }
    }
    
    public HouseObject[] HouseObjects
    {
        get { return houseObjects; }
    }

    public Room[] ConnectingRooms
    {
        get { return connectingRooms; }
    }
}
