using UnityEngine;

public class Path
{
    private Node[] myNodes;
    public Node CurrentNode;

    public Node[] MyNodes
    {
        get { return myNodes; }
    }

    /// <summary>
    /// Replaces any earlier path with a random sequence of objects from one room. Adjacent entries
    /// are never the same object unless the room has only one, and each node number equals its index.
    /// </summary>
    public void ConstructPath(int length, Room room)
    {
        myNodes = new Node[length];
        
        int houseObjectCount = room.HouseObjects.Length;
        if (length > 0)
        {
	        for (int i = 0; i < length; i++)
	        {
		        int randomHouseObject = Random.Range(0, houseObjectCount);
		        HouseObject theHouseObject = room.HouseObjects[randomHouseObject];

		        if (i > 0)
		        {
		            HouseObject previousObject = myNodes[i-1].MyHouseObject; 
		            while (i > 0 && houseObjectCount > 1 && theHouseObject == previousObject)
		            {
		                randomHouseObject = Random.Range(0, houseObjectCount);
		                theHouseObject = room.HouseObjects[randomHouseObject];
		            }
		        }

		        myNodes[i] = new Node(theHouseObject, i);
	        }
		}
    }
}
