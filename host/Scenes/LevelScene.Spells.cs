// The level scene's part for the spells, which BuildLevel adds after the player's part: the pooled
// prefabs that the spells fire (host/Prefabs/SpellPrefabs.cs; ObjectPool loads them when it wakes),
// the heat of scorched voxels, the spreading fires, the layers that area damage reaches, and the
// spells' icons on the wheel, which the HUD shows for the chosen spell.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static partial void BuildLevelSpells()
    {
        SpellPrefabs.Register();
        new GameObject("HeatManager").AddComponent<HeatManager>();
        var fire = new GameObject("FireManager").AddComponent<FireManager>();
        fire.systems.Add(SpellPrefabs.Spread(VoxelEffectType.FIRE, PooledType.FIRE_SPREAD_EFFECT, DamageType.FIRE, true));
        fire.systems.Add(SpellPrefabs.Spread(VoxelEffectType.ELECTRICITY, PooledType.ENERGY_SPREAD_EFFECT, DamageType.ENERGY, false));
        fire.systems.Add(SpellPrefabs.Spread(VoxelEffectType.ACID, PooledType.ACID_SPREAD_EFFECT, DamageType.ACID, false));
        var damage = GameObject.Find("/DamageManager").GetComponent<DamageManager>();
        damage.enemyLayers = LayerMask.GetMask("NPCs", "NPCGhosts");
        damage.allDamageable = LayerMask.GetMask("Player", "NPCs", "NPCGhosts", "Ship");

        var wheel = GameObject.Find("/ArgonMain").GetComponent<ArgonMain>().spellPanel.GetComponent<SpellSelector>();
        for (int i = 0; i < wheel.spellSlots.Length; i++)
            wheel.spellSlots[i].sprite = Resources.Load<Sprite>("ui/spells/" + SpellType.spellLevelKeys[i].Replace("_level", "")); // art
    }

    // The chosen spell, the ammo it spends, and its icon on the HUD (which SelectSpell sets once the wheel has woken).
    static partial void DescribeSpells(List<string> lines)
    {
        ArgonHUD hud = ArgonHUD.instance;
        if (hud == null || hud.player == null || !hud.hudPanel.activeInHierarchy) return;
        int i = hud.player.wandManager.currentSpellIndex;
        if (i < 0) { lines.Add("spell: none"); return; }
        BaseSpell spell = hud.player.wandManager.spells[i].GetComponent<BaseSpell>();
        string ammo = spell.wandType == Wand.EARTH ? "adamant" : spell.wandType == Wand.FIRE ? "flamestone" : "mana";
        Sprite icon = hud.currentSpellImage.sprite;
        lines.Add("spell: " + SpellType.names[i] + " (" + ammo + " " + Mathf.FloorToInt(spell.GetAmmo()) + (spell.isReady ? ", ready" : "")
            + ")" + (icon != null ? "; icon " + icon.name.Substring(icon.name.LastIndexOf('/') + 1) : ""));
    }
}
