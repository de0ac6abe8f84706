/*
 * Holds game-wide tuning numbers as public static fields: crafting and fuel ratios, ammo, healing,
 * regeneration and level generation values. The fields are not readonly, so any code can change
 * them at runtime, and every reader sees the change.
 */
using UnityEngine;

public class RI{

    //Version Number
    public static float VERSION = 1.01f;

    //Crafting Ratios
    public static int SHARDS_PER_GEM = 20;
    public static int DUST_PER_GEM = 20;

    public static int IMBUE_DIAMOND_COST = 40;
    public static int IMBUE_EMERALD_COST = 50;
    public static int IMBUE_RUBY_COST = 60;

    //Cooking Fuel
    public static int COAL_IN_FUEL = 15;
    public static int DUST_IN_FUEL = 10;

    //Magic Transmutation
    public static int DUST_FROM_SHARD = 5;
    public static int DUST_FROM_GEM = 10;
    public static int DUST_FROM_IMBUED_GEM = 20;

    //Ammo Manufacturing
    public static int AMMO_FROM_SHARD = 2;
    public static int AMMO_FROM_GEM = 10;
    public static int AMMO_FROM_IMBUED = 20;

    //Building/Destroying
    public static int AMMO_PER_BLOCK = 5;

    //Player Sustenance
    public static float HEALTH_REGEN_DELAY = 7f;
    public static float HEALTH_REGEN_RATE = 10f;

    /// <summary>
    /// The f suffixes make this float division, about 0.0167; 1/60 with int literals would be 0.
    /// </summary>
    public static float EATING_SPEED = 1.0f/60.0f; //s/per energy chunk
    public static float HUNGER_SEC_PER_DMG = 20f;
    /// <summary>
    /// A float field set from an int literal, stored as 10.0.
    /// </summary>
    public static float HUNGER_DMG = 10;

    //Healing Values
    public static int BLOODCAP_HEAL = 100;
    public static int RIPECOB_HEAL = 10;
    public static int SQUASH_HEAL = 20;

    //AMMO/MANA SALVAGING/EXPLORING
    public static float ENERGY_SHIELD = 0.50f; //50% of mana used first
    public static float HEALTH_SHIELD = 0.25f; //25% of trauma applied to health
    public static float PROTECTED = 0.15f; //reduce damage taken by x% when low on health

    //Easy Mode
    public static float EXPLORER_MODE = 0.40f;

    public static float TRAUMA_MANA_RATE = 0.15f;
    public static float HUNGER_MANA_RATE = 0.5f;

    //RESETTING
    public static float BOOST_ADAMANT = 40f;
    public static float BOOST_FLAMESTONE = 40f;
    public static float MANA_REGEN_RATE = 500f;
    public static float MANA_REGEN_DELAY = 0.5f;
    public static float ADAMANT_REGEN_RATE = 10f;
    public static float ADAMANT_REGEN_DELAY = 1.5f;
    public static float FLAMESTONE_REGEN_RATE = 5f;
    public static float FLAMESTONE_REGEN_DELAY = 3f;

    //LEVEL GENERATION
    public static int HIGH_CHANCE_GEM = 10;
    public static int MED_CHANCE_GEM = 6;
    public static int LOW_CHANCE_GEM = 3;

    public static int HIGH_CHANCE_MINERAL = 14;
    public static int MED_CHANCE_MINERAL = 12;
    public static int LOW_CHANCE_MINERAL = 10;
    public static int VERYLOW_CHANCE_MINERAL = 8;
    public static int COAL_CHANCE = 80;

    public static int COMMON_HAZARD = 300;

    public static int NORMAL_FOOD = 25;

    public static int GURGLEWEEDS = 70;
    public static int LUCENT_CHERRIES = 35;
    public static int LUCENT_CHERRIES_GOLDEN = 100;
    public static int PEPPY_ACORNS = 85;
    public static int BRINY_MOSS = 90;
}
