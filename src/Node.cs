/*
 * Holds one step of a Path: the house object chosen for it and the index it was created with, both
 * set by the constructor.
 */
using UnityEngine;

public class Node
{
    private Requirements myRequirements;

    public enum Requirements
    {
        None,
        SameRoom,
        SameType,
        SameTypeAndRoom,
        ExactObject
    }

    private int nodeNumber;

    public HouseObject MyHouseObject;

    public Node(HouseObject _myHouseObject, int _nodeNumber)
    {
        MyHouseObject = _myHouseObject;
        nodeNumber = _nodeNumber;
    }

    public int NodeNumber
    {
        get { return nodeNumber; }
    }

    /// <summary>
    /// Returns the same object as the public MyHouseObject field.
    /// </summary>
    public HouseObject targetHouseObject()
    {
        return MyHouseObject;
    }
}
