/*
 * Singleton that keeps a fixed pool of ghasts, sends them out at night and calls them back by day,
 * and can despawn enemies near a point. Start creates 18 ghasts under this object, leaves them
 * inactive and registers for the terrain-done callback. Update does nothing until the terrain has
 * finished, which in the editor is immediate. Night is a timeOfDay strictly between 0.58 and 0.95:
 * entering it deploys every ghast and schedules a warning, and leaving it returns them. Start
 * resets the poppers list, which BloatAI reads to cap its spawns.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using radium;

public class EnemyManager : MonoBehaviour
{
    public static EnemyManager instance;

    [Header("Ghasts")]
    public GameObject ghastPrefab ;
    public TimeOfDay timeOfDay;
    private int numGhasts = 18;
    private List<GhastAI> ghasts = new List<GhastAI>();
    private Vector3 ghastStartingPositions;
    bool terrainFinished;
    private bool ghastsDeployed;

    public AudioClip midnightClip;
    private AudioSource source;
    private bool isNight;

    [Header("Poppers")]
    public Transform popperTetherTransform;
    public List<PopperAI> poppers;

    private List<AITarget> enemiesToKill = new List<AITarget>(); 

    void Awake()
    {
        // The instance is set in Awake, so other components can reach it in their Start.
        instance = this;

        source = SoundUtils.AddAudioSource(gameObject, false);
    }

    void Start()
    {
        TerrainManager.instance.AddCallbackTerrainDone(TerrainDone);

        for (int i = 0; i < numGhasts; i++)
        {
            GameObject go = Instantiate(ghastPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            // The ghast is activated briefly because GetComponentInChildren skips inactive objects
            // by default; activation also runs GhastAI.Awake.
            go.SetActive(true);
            GhastAI ai = go.GetComponentInChildren<GhastAI>();
            go.transform.SetParent(transform);
            go.SetActive(false);
            ghasts.Add(ai);
        }

        poppers = new List<PopperAI>();

        if(Application.isEditor)
            terrainFinished = true;
    }

    void Update()
    {
        if (!terrainFinished)
            return;

        float timeDay = timeOfDay.timeOfDay;
        // For example, 0.6 counts as night and 0.95 does not.
        isNight = timeDay > 0.58f && timeDay < 0.95f;
        if (ghastsDeployed == false && isNight)
        {
            DeployGhasts();
        }else if(ghastsDeployed == true && isNight == false)
        {
            ReturnGhasts();
        }
    }

    public void TerrainDone()
    {
        terrainFinished = true;
    }

    void DeployGhasts()
    {
        StartCoroutine(GhostWarning());

        // Both x and z are drawn from 0 up to three quarters of the world's x extent, at a height
        // of 220, which matches GhastAI.GHAST_HEIGHT.
        float xExtent = TerrainManager.instance.worldExtents.x * 0.75f; 

        for (int i = 0; i < ghasts.Count; i++)
        {
            Vector3 pos = new Vector3(UnityEngine.Random.Range(0f, xExtent), 220f, UnityEngine.Random.Range(0f, xExtent));
            ghasts[i].Deploy(pos);
        }
        ghastsDeployed = true;
    }

    IEnumerator GhostWarning()
    {
        yield return new WaitForSeconds(2.0f);
        // isNight is checked again after each wait, so neither warning plays if day has returned.
        if(isNight) source.PlayOneShot(midnightClip, 1f);
        yield return new WaitForSeconds(4.0f);
        if(isNight) HUDNotifications.instance.AddMessage("You feel a cold presence on the island.",false);

        yield break;
    }

    void ReturnGhasts()
    {
        // Uses numGhasts, which equals ghasts.Count because Start adds exactly that many.
        for (int i = 0; i < numGhasts; i++)
        {
            ghasts[i].Return();
        }
        ghastsDeployed = false;
    }

    public void DeSpawnAllEnemiesNearby(Vector3 position)
    {
        // Collects enemy targets within 30 units into a reused list. Only those for which
        // FindScatteredPrefab returns a component are destroyed, by destroying that component's
        // GameObject.
        AITargetManager.instance.GetTargetsNearPosition(AITargetsEnum.ENEMY, position, 30f, ref enemiesToKill);

        for (int i = 0; i < enemiesToKill.Count; i++)
        {
            ScatteredPrefab enemyToKill = ScatteredPrefab.FindScatteredPrefab(enemiesToKill[i].transform);
            if(enemyToKill != null)
            {
                Destroy(enemyToKill.gameObject);
            }
        }
    }
}
