using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One level marker on the globe, placed by latitude and longitude, linked to earlier and later
/// levels.
/// </summary>
public class LevelNode
{
	public int world;
	public int index;
	public bool sidequest;
	public float lat;
	public float lng;
	public bool canLaunch;
	public bool downstream;
	public bool visible;
	public GameObject model;
	public string modelName;
	public List<LevelNode> prevNodes;
	public List<LevelNode> nextNodes;
	public List<GlobeLine> lines;
	
	private Transform grp;
	private GlobeManager manager;
	
	public LevelNode(GlobeManager globe, float latitude, float longitude, bool side, int w, int i)
	{
		downstream = false;
		manager = globe;
		lat = latitude;
		lng = longitude;
		sidequest = side;
		world = w;
		index = i;
		nextNodes = new List<LevelNode>();
		prevNodes = new List<LevelNode>();
		lines = new List<GlobeLine>();
	}
	
	public void SetModel(Transform parent, GameObject prefab)
	{
		// The empty parent is rotated instead of the model, so the model's 4.75 offset swings it
		// around the globe centre.
		grp = new GameObject("wrl_"+world+"_lvl_"+index+"_a").transform;
		grp.parent = parent;
		model = (GameObject)Object.Instantiate(prefab, new Vector3(0,4.75f,0), Quaternion.identity);
		modelName = "wrl_"+world+"_lvl_"+index+"_a";
		model.name = modelName;
		model.transform.parent = grp.transform;
		model.transform.localScale = new Vector3(.85f, .85f, .85f);
		model.AddComponent<SphereCollider>();
		// Models in the first and last worlds are drawn full size instead of 0.85.
		if (world == GlobeManager.NUM_WORLDS - 1 || world == 0)
			model.transform.localScale = new Vector3(1f, 1f, 1f);
		grp.transform.Rotate(lat, lng, 0);
	}
	
	/// <summary>
	/// A smaller lat counts as "above". Forward or back picks from that direction's list, falling
	/// back to an equal latitude and then to the first entry. With neither set, both lists are
	/// searched and null is returned when nothing lies above or below.
	/// </summary>
	public LevelNode GetNextNode(bool forward, bool back, bool above, bool below)
	{
		if (forward)
		{
			if (nextNodes.Count == 0) return null;
			if (above)
			{
				for (int i = 0; i < nextNodes.Count; i++)
				{
					if (nextNodes[i].lat < lat) return nextNodes[i];
				}
			}
			if (below)
			{
				for (int i = 0; i < nextNodes.Count; i++)
				{
					if (nextNodes[i].lat > lat) return nextNodes[i];
				}
			}
			
			for (int i = 0; i < nextNodes.Count; i++)
			{
				if (Mathf.Approximately(nextNodes[i].lat, lat)) return nextNodes[i];
			}
			return nextNodes[0];
		}
		else if (back)
		{
			if (prevNodes.Count == 0) return null;
			if (above)
			{
				for (int i = 0; i < prevNodes.Count; i++)
				{
					if (prevNodes[i].lat < lat) return prevNodes[i];
				}
			}
			if (below)
			{
				for (int i = 0; i < prevNodes.Count; i++)
				{
					if (prevNodes[i].lat > lat) return prevNodes[i];
				}
			}
			
			for (int i = 0; i < prevNodes.Count; i++)
			{
				if (Mathf.Approximately(prevNodes[i].lat, lat)) return prevNodes[i];
			}
			return prevNodes[0];
		}
		else
		{
			if (above)
			{
				for (int i = 0; i < nextNodes.Count; i++)
				{
					if (nextNodes[i].lat < lat) return nextNodes[i];
				}
				for (int i = 0; i < prevNodes.Count; i++)
				{
					if (prevNodes[i].lat < lat) return prevNodes[i];
				}
			}
			if (below)
			{
				for (int i = 0; i < nextNodes.Count; i++)
				{
					if (nextNodes[i].lat > lat) return nextNodes[i];
				}
				for (int i = 0; i < prevNodes.Count; i++)
				{
					if (prevNodes[i].lat > lat) return prevNodes[i];
				}
			}
			return null;
		}
	}
	
	public float DistanceToEnd()
	{
		// Degrees of longitude left to 180, folding values past 180. Example: lng 300 gives |180 -
		// 60| = 120; lng 90 gives 90.
		return Mathf.Abs(180 - (lng > 180 ? Mathf.Abs(360f - lng) : lng)) ;
	}
	
	/// <summary>
	/// Adds the link both ways so forward and back stepping stay in sync; a null prev, as for a
	/// start node, is ignored.
	/// </summary>
	public void AddEdge(LevelNode prev)
	{
		if (prev == null) return;
		
		prev.nextNodes.Add(this);
		prevNodes.Add(prev);
	}
	
	public string GetLevelName()
	{
		// Indexed by world, so Biome.Labels needs an entry for each world number.
		return Biome.Labels[world];
	}
	
	public string GetLevelMessage()
	{
		// Compares the level index alone, not the world.
		if (index == manager.currentLevel)
			return "You are here";
		if (canLaunch)
		{
			if (world == 0) return "Your Home";
			if (world == 2) return "The Dark Mother";
			if (world == 4) return "Horik";
			if (world == 6) return "The Bloat";
			if (world == 8) return "The House of Pain";
			if (world == 9) return "The Prime Torment";
			return "";
		}
		else if (downstream)
			return "Locked";
		else
			return "Done";
	}
}
