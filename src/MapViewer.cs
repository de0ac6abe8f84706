/*
 * Places and animates the player marker on the opened map. Enabling the viewer uploads the latest
 * map and fog textures. Each frame the player's world x and z are scaled to the map rect and
 * rotated into an anchored position, and the icon is turned to the flat heading.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using radium;

public class MapViewer : MonoBehaviour
{
    public RectTransform playerIcon;
    public RectTransform mapRectTransform;

    Vector3 mapWorldExtents;
    ArgonHUD hud;

    void Start()
    {
        hud = ArgonHUD.instance;
        mapWorldExtents = TerrainManager.instance.wsWorldExtents;
    }

    void OnEnable()
    {
        MapManager.instance.UpdateMapTextures();
    }

    void Update()
    {
        Transform t = hud.player.gameObject.transform;
        playerIcon.anchoredPosition = WorldSpaceToMiniMap(t.position);

        Vector3 forward = t.forward;

        forward.y = 0;
        forward.Normalize();

        // Angle gives 0 to 180 degrees from world +x, and the sign of the cross product's y tells
        // the two sides apart so the icon covers the full circle.
        float angle = Vector3.Angle(Vector3.right, forward);
        int sign = Vector3.Cross(Vector3.right, forward).y < 0 ? 1 : -1;

        playerIcon.rotation = Quaternion.AngleAxis(angle * sign, Vector3.forward);

        // Scale pulses between 1 and 1.5 on unscaled time.
        float scale = Mathf.Abs(Mathf.Sin(Time.unscaledTime * 10f)) * 0.5f + 1f;
        playerIcon.localScale = new Vector3(scale, scale, 1f);
    }

    Vector2 WorldSpaceToMiniMap(Vector3 position)
    {
        float x = position.x / mapWorldExtents.x;
        x *= mapRectTransform.rect.width;
        float y = position.z / mapWorldExtents.z;
        y *= mapRectTransform.rect.height;

        // World z maps to the left on the map and world x upward, matching the rotated map
        // texture.
        return new Vector2(-y, x);
    }
}
