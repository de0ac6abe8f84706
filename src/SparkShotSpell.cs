/*
 * Every frame, reads the saved Spark Shot level and sets the ProjectileSpell's fire rate and ammo
 * cost. From level 2 shots cost no ammo, and unknown levels change nothing.
 */
using UnityEngine;

public class SparkShotSpell : MonoBehaviour {
  public ProjectileSpell spell;

  SaveLoad saveLoad;

  void Awake () { 
    saveLoad = SaveLoad.instance;
  }

  void Update () {
    int spellLevel = saveLoad.GetInt(SpellType.spellLevelKeys[(int) SpellType.Spell.SPARK_SHOT]);

    switch (spellLevel) {
      case 0:
      case 1:
        spell.shotsPerSecond = 5f;
        spell.ammoPerShot = 10;
        break;
      case 2:
        spell.shotsPerSecond = 5f;
        spell.ammoPerShot = 0;
        break;
      case 3:
        spell.shotsPerSecond = 7f;
        spell.ammoPerShot = 0;
        break;
      default:
        break;
    }
  }
}
