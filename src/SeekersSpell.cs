/*
 * Every frame, reads the saved Seekers level and writes that level's fire rate, damage modifier
 * and ammo cost into the shared ProjectileSpell. Levels 0 and 1 share settings, and any other
 * value leaves the current ones unchanged.
 */
using UnityEngine;

public class SeekersSpell : MonoBehaviour {
  public ProjectileSpell spell;

  SaveLoad saveLoad;

  void Awake () {
    saveLoad = SaveLoad.instance;
  }

  void Update () {
    int spellLevel = saveLoad.GetInt(SpellType.spellLevelKeys[(int) SpellType.Spell.SEEKERS]);

    switch (spellLevel) {
      case 0:
      case 1:
        spell.shotsPerSecond = 6f;
        spell.damageModifier = 3f;
        spell.ammoPerShot = 3;
        break;
      case 2:
        spell.shotsPerSecond = 9f;
        spell.damageModifier = 3f;
        spell.ammoPerShot = 3;
        break;
      case 3:
        spell.shotsPerSecond = 9f;
        spell.damageModifier = 4f;
        spell.ammoPerShot = 4;
        break;
      default:
        break;
    }
  }
}
