/*
 * Detonates registered mines and electric traps that are within Range of the player. Each target
 * in range gets a DataLine drawn to it and shows its remote-det symbol. Other components add
 * targets through the Register methods and remove traps through UnRegisterElecTrap, and the lists
 * are created in Start. Each Update goes through the mines first and then the traps, and pressing
 * use explodes the first target in range and returns, so one press detonates one target. Switching
 * to another tool, or being dead or hit, clears every line.
 */
using UnityEngine;
using System.Collections.Generic;

public class RemoteDetonation : MonoBehaviour {
	public Health ourHealth;
	public PlayerToolkit playerToolkit;
	
	private List<Mine> allMines;
	private List<ElecTrap> allElecTraps;
	
	/// <summary>
	/// The default is 22. Upgrade levels 1 and 2 change it to 12 and 19, and any other level keeps
	/// 22.
	/// </summary>
	private int Range = 22;
	public Sensor ourSensor;

	private List<DataLine> allDataLines;

	public DataLine DataLinePrefab;
	
	public Transform myTransform;
	
	// Use this for initialization
	
	void Start () { 
		allDataLines = new List<DataLine>();
		allMines = new List<Mine>();
		allElecTraps = new List<ElecTrap>();
		switch(playerToolkit.characterController.playerData.GetUpgradeLevel("RemoteDetonate")){
			case(1):
				Range = 12;
				break;
			case(2):
				Range = 19;
				break;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(playerToolkit.GetCurrentToolkitTool() != ToolkitTools.RemoteDet){
			// get rid of any lines and go
			foreach(DataLine d in allDataLines.ToArray()){
				if(d!=null){// make sure we havnt removed it in the previous update
					allDataLines.Remove(d);
					Destroy(d.gameObject);
				}
			}
			return;
		}
		
		if(ourHealth.isDead || ourHealth.InHitState){
			foreach(DataLine d in allDataLines.ToArray()){
				if(d!=null){// make sure we havnt removed it in the previous update
					allDataLines.Remove(d);
					Destroy(d.gameObject);
				}
			}
			return;
		}
		
		// Entries that have been destroyed compare equal to null and are skipped.
		foreach(Mine m in allMines.ToArray()){
			if(m==null){continue;}
			if(Vector3.Distance(m.transform.position, myTransform.position)<=Range){
				// is a data line connected to here?
				bool foundit = false;
				// Each target gets at most one line, and a new one is made only if no existing
				// line ends at this mine.
				foreach(DataLine d in allDataLines){
					if(d.GetEndObject() == m.gameObject){
						foundit = true;
					}
				}
				if(!foundit){
					DataLine dataLine = Instantiate(DataLinePrefab, myTransform.position, Quaternion.identity) as DataLine;
					dataLine.Setup(gameObject, new Vector3(0,2,1), m.gameObject, Vector3.zero);
					allDataLines.Add(dataLine);
				}
				if(!m.remoteDetShowing){
					m.ShowRemoteDetSymbol(true);
				}
				// The mine's lines, its list entry and its sensor entry are removed before it
				// explodes, then the frame ends.
				if(cInput.GetButtonDown("UseTool") && !PauseManager.Instance.IsPaused()){
					foreach(DataLine d in allDataLines.ToArray()){
						if(d.GetEndObject() == m.gameObject){
							allDataLines.Remove(d);
							Destroy(d.gameObject);
						}
					}
					allMines.Remove(m);
					ourSensor.RemoveFromSensor(m.gameObject);
					m.Explode();
					return;
				}
			} else {
				// gets rid of data lines that point to nothing
				foreach(DataLine d in allDataLines.ToArray()){
					if(d.GetEndObject()==null || d.GetEndObject()==m.gameObject){
						allDataLines.Remove(d);
						Destroy(d.gameObject);
					}
				}
				if(m.remoteDetShowing){
					m.ShowRemoteDetSymbol(false);
				}
			}
		}
		foreach(ElecTrap e in allElecTraps.ToArray()){
			if(e==null){continue;}
			if(Vector3.Distance(e.transform.position, myTransform.position)<=Range){
				// is a data line connected to here?
				bool foundIt = false;
				foreach(DataLine d in allDataLines.ToArray()){
					// A line whose end object is gone is removed and the whole Update ends, so the
					// remaining traps are handled next frame.
					if(d.GetEndObject()==null){
						allDataLines.Remove(d);
						Destroy(d.gameObject);
						return;
					}
					// A trap that is switched off or already hacked loses its line and is then
					// skipped below.
					if(d.GetEndObject()==e.gameObject && (e.isOn==false || e.beenHacked==true)){
						allDataLines.Remove(d);
						Destroy(d.gameObject);
						continue;
					}
					if(d.GetEndObject()==e.gameObject){
						foundIt = true;	
					}
				}
				if(e.isOn==false || e.beenHacked==true){
					continue;
				}
				if(!foundIt){
					DataLine dataLine = Instantiate(DataLinePrefab, myTransform.position, Quaternion.identity) as DataLine;
					dataLine.Setup(gameObject, new Vector3(0,2,1), e.gameObject, Vector3.zero);
					allDataLines.Add(dataLine);
				}
				if(!e.remoteDetShowing){
					e.ShowRemoteDetSymbol(true);
				}
				if(cInput.GetButtonDown("UseTool") && !PauseManager.Instance.IsPaused()){
					foreach(DataLine d in allDataLines.ToArray()){
						if(d.GetEndObject()==e.gameObject){
							allDataLines.Remove(d);
							Destroy(d.gameObject);
						}
					}
					allElecTraps.Remove(e);
					ourSensor.RemoveFromSensor(e.gameObject);
					e.Explode();
					return;
				}
			} else {
				// gets rid of data lines that point to nothing
				foreach(DataLine d in allDataLines.ToArray()){
					if(d.GetEndObject()==null || d.GetEndObject()==e.gameObject){
						allDataLines.Remove(d);
						Destroy(d.gameObject);
					}
				}
				if(e.remoteDetShowing){
					e.ShowRemoteDetSymbol(false);
				}
			}
		}
	}
	
	public void RegisterMine(Mine theMine){
		allMines.Add(theMine);
	}
	public void RegisterElecTrap(ElecTrap theElecTrap){
		allElecTraps.Add(theElecTrap);
	}
	public void UnRegisterElecTrap(ElecTrap e){
		foreach(DataLine d in allDataLines.ToArray()){
			if(d.GetEndObject()==e.gameObject){
				allDataLines.Remove(d);
				Destroy(d.gameObject);
			}
		}
		// Every matching entry is removed, including duplicates.
		foreach(ElecTrap de in allElecTraps.ToArray()){
			if(de==e){
				allElecTraps.Remove(de);
			}
		}
	}
}
