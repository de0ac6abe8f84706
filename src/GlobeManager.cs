using UnityEngine;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// The level select: builds the level nodes and lines on the globe from the save, moves between
/// nodes with the menu input, and launches an unlocked node's level. A level passed since the last
/// visit (level_passed with time played) is marked done and unlocks the levels after it.
/// </summary>
public class GlobeManager : MonoBehaviour
{
	public const int NUM_WORLDS = 10;

	[Header("Scene")]
	public Transform globe;
	public GameObject nodePrefab;
	public Transform selector;
	public GlobeCamAnim camAnim;
	public string levelScene = "level";

	[Header("UI")]
	public TextMeshProUGUI levelNameText;
	public TextMeshProUGUI levelMessageText;

	[Header("Lines")]
	public Material unlockedLineMaterial;
	public Material lockedLineMaterial;

	[HideInInspector]
	public int currentLevel;

	private List<LevelNode> nodes = new List<LevelNode>();
	private LevelNode selected;
	private InputControl input;
	private SaveLoad save;

	void Start()
	{
		input = InputControl.instance;
		save = SaveLoad.instance;
		BuildNodes();
		currentLevel = save.GetInt("current_level");
		if (save.GetInt("level_passed") == 1 && save.GetInt("seconds_played") > 0)
		{
			PassCurrentLevel();
		}
		UpdateNodeStates();
		Select(nodes[Mathf.Clamp(currentLevel, 0, nodes.Count - 1)]);
	}

	/// <summary>
	/// One node a world along the route, from the first biome that is played (world 1, Florid Vale;
	/// world 0 is never used) to the last, lng 20 to 180, with side quest branches on worlds 3, 5 and 7
	/// that leave from the world before and rejoin at the world after. Levels are indexed in the
	/// order they are made: 0-8 the route (level w - 1 is world w), then the side quests.
	/// </summary>
	void BuildNodes()
	{
		LevelNode prev = null;
		for (int w = 1; w < NUM_WORLDS; w++)
		{
			LevelNode node = new LevelNode(this, (w % 2 == 0 ? 8f : -8f), w * 20f, false, w, w - 1);
			node.AddEdge(prev);
			nodes.Add(node);
			prev = node;
		}
		int[] sideWorlds = { 3, 5, 7 };
		foreach (int w in sideWorlds)
		{
			LevelNode side = new LevelNode(this, 30f, w * 20f, true, w, nodes.Count);
			side.AddEdge(nodes[w - 2]);
			nodes[w].AddEdge(side);
			nodes.Add(side);
		}
		foreach (LevelNode node in nodes)
		{
			node.SetModel(globe, nodePrefab);
		}
		foreach (LevelNode node in nodes)
		{
			foreach (LevelNode next in node.nextNodes)
			{
				GlobeLine line = new GlobeLine();
				line.line = new GameObject("line_" + node.index + "_" + next.index).AddComponent<LineRenderer>();
				line.line.transform.parent = globe;
				line.line.SetPosition(0, node.model.transform.position);
				line.line.SetPosition(1, next.model.transform.position);
				line.uvScale = new Vector2(Vector3.Distance(node.model.transform.position, next.model.transform.position), 1f);
				node.lines.Add(line);
			}
		}
	}

	/// <summary>
	/// The level just played is done; the levels after it are unlocked. Saved at once, so the
	/// unlocks are not applied twice.
	/// </summary>
	void PassCurrentLevel()
	{
		save.SetInt("level_" + currentLevel, 0);
		foreach (LevelNode next in nodes[currentLevel].nextNodes)
		{
			save.SetInt("level_" + next.index, 1);
		}
		save.SetInt("level_passed", 0);
		save.SaveCurrentGame();
	}

	/// <summary>
	/// Unlocked nodes can launch; the nodes after an unlocked one are downstream (locked); the
	/// rest are done.
	/// </summary>
	void UpdateNodeStates()
	{
		foreach (LevelNode node in nodes)
		{
			node.canLaunch = save.GetInt("level_" + node.index) == 1;
			node.downstream = false;
		}
		foreach (LevelNode node in nodes)
		{
			if (node.canLaunch || node.index == currentLevel) MarkDownstream(node);
		}
		foreach (LevelNode node in nodes)
		{
			foreach (GlobeLine line in node.lines)
			{
				line.SetMaterial(node.downstream ? lockedLineMaterial : unlockedLineMaterial);
			}
		}
	}

	void MarkDownstream(LevelNode node)
	{
		foreach (LevelNode next in node.nextNodes)
		{
			if (next.canLaunch || next.downstream) continue;
			next.downstream = true;
			MarkDownstream(next);
		}
	}

	void Select(LevelNode node)
	{
		selected = node;
		levelNameText.text = node.GetLevelName();
		levelMessageText.text = node.GetLevelMessage();
		if (selector) selector.position = node.model.transform.position;
	}

	void Update()
	{
		if (selected == null) return;
		bool right = input.selectRightPress || (input.horizontalAxisPress && input.combinedHorizontalAxis > 0f);
		bool left = input.selectLeftPress || (input.horizontalAxisPress && input.combinedHorizontalAxis < 0f);
		bool up = input.selectUpPress || (input.verticalAxisPress && input.combinedVerticalAxis > 0f);
		bool down = input.selectDownPress || (input.verticalAxisPress && input.combinedVerticalAxis < 0f);
		if (right || left || up || down)
		{
			LevelNode next = selected.GetNextNode(right, left, up, down);
			if (next != null) Select(next);
		}
		if ((input.confirmPress || input.usePress) && selected.canLaunch)
		{
			Launch(selected);
		}
	}

	void Launch(LevelNode node)
	{
		save.SetInt("current_level", node.index);
		save.SetInt("current_level_biome", node.world);
		save.SetAsBool("current_level_sidequest", node.sidequest);
		if (camAnim) camAnim.LeaveLevel();
		selected = null;
		Application.LoadLevel(levelScene);
	}
}
