using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Sensor : MonoBehaviour {
    
	public List<GameObject> contents;

    public Transform myTransform;

	// Use this for initialization
	void Start ()
    {
		contents = new List<GameObject>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        //Make sure our contents are up to date
		foreach(GameObject content in contents.ToArray()){
            
			if(content == null){
				contents.Remove(content);
			}
		}
	}
	
    //If something enters our sensor, add it if it passes muster and sort the list so we know the closest contents
	void OnTriggerEnter(Collider other)
    {
        if(contents == null){return;}

        if(isOnALayerWeLike(other.gameObject) == false){
            return;
        }

        if(contents.Contains(other.gameObject) == false){
            contents.Add(other.gameObject);

            //Sort the list so we can return the closest
            SortListByDistance();
        }
	}

    void SortListByDistance()
    {
        //Sort the list so we can return the closest
        contents.Sort(
            delegate(GameObject c1, GameObject c2)
            {
                return Vector3.Distance(transform.parent.position, c1.transform.position).CompareTo(Vector3.Distance(transform.parent.position, c2.transform.position));
            });
    }

    //If something leaves the sensor, remove it
	void OnTriggerExit(Collider other)
    {
        if(isOnALayerWeLike(other.gameObject) == false){
            return;
        }

		if(contents.Contains(other.gameObject) == true){
			contents.Remove(other.gameObject);

            //Sort the list so we can return the closest
            SortListByDistance();
		}
	}

    public bool isOnALayerWeLike(GameObject g)
    {
        if (g.layer == LayerMask.NameToLayer("InteractiveObject") ||
           g.layer == LayerMask.NameToLayer("Doors") ||
           g.layer == LayerMask.NameToLayer("OpenDoors") ||
           g.layer == LayerMask.NameToLayer("Windows") ||
           g.layer == LayerMask.NameToLayer("NoCollPhysicsObject"))
        {
            return true;
        }else{
            return false;
        }
    }

    //Remove a gameobject from our contents and then kill it 1 frame later
    public void RemoveAndDestroy(GameObject g)
    {
        StartCoroutine(RemoveAndDestroyActual(g));
    }

    //1 frame later, kill.
    IEnumerator RemoveAndDestroyActual(GameObject g)
    {
        if (contents.Contains(g))
        {
            contents.Remove(g);
        }

        yield return new WaitForEndOfFrame();
        Destroy(g);

        if (contents.Contains(g))
        {
            contents.Remove(g);
        }
    }

    //Do we contains a certain object
	public bool Contains(GameObject toCheck)
    {
		foreach(GameObject content in contents){
			if(content == toCheck){
				return true;
			}
		}
		return false;
	}

    //Do we contains an object with this name
	public bool ContainsName(string name)
    {
		foreach(GameObject content in contents){
			if(content.name == name){
				return true;
			}
		}
		return false;
	}

    //Do we contains an object whose name starts with this
    public bool ContainsNameStartsWith(string name)
    {
        foreach (GameObject content in contents)
        {
            if (content.name.StartsWith(name))
            {
                return true;
            }
        }
        return false;
    }

    //What object has this name
    public GameObject GetByName(string name)
    {
        foreach (GameObject content in contents)
        {
            if (content.name == name)
            {
                return content;
            }
        }
        return null;
    }
	
    //Are there any contents on a certain layer
	public bool containsOfLayerType(LayerMask layerToCheck)
    {
		foreach(GameObject content in contents.ToArray()){

			if(content == null){
				contents.Remove(content);
			}else{
				if(content.layer == layerToCheck){
					return true;
				}
			}
		}
		return false;
    }

    //Get how many objects we're currently checking
    public int GetContentsCount()
    {
        return contents.Count;
    }

    //Remove an object from our contents
    public void RemoveFromSensor(GameObject toRemove)
    {
        contents.Remove(toRemove);
    }

}
