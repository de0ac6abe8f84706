using UnityEngine;

// Use to index into an array of achievements
public enum Achievement
{
    // Starting items and unlocked by default
    // pairs
    FORAGER = 0,            // picking up crab grass and bog nettle
    MASTER_FORAGER = 1,     // picking up the whole set of grasses
    // singles
    STARVING = 2,           // dying from starvation effect
    FEARLESS = 3,           // dying from fear effect
    HORRIFIED = 4,          // dying from horror effect
    // after quest 2
    // pairs
    DEDICATED = 5,          // picking up items of the same kind after 2
    COMPELLED = 6,          // picking up up to 6 of 1 item after 2
    OBSESSED = 7,           // meditate on all 3 trees after 2
    // singles
    DEEPROOT_SAVIOR = 8,    // the hint in DeepRoot
    GNOME_LEGEND = 9,       // missing gnome
    VITALORS_SAVIOR = 10,   // the hint in Florid Vale
    HARDCORE = 11,          // beat the game in hardcore mode
    // after quest 4
    // pairs
    WIZARD = 12,            // picking up wizard foci and obsidian
    MASTER_WIZARD = 13,     // picking up all 6 wizard items
    DRUID_ACOLYTE = 14,     // get 1 druid focus
    DRUID = 15,             // get dewcap, embermoss, and scorched pepper
    MASTER_DRUID = 16,      // get all druid items
    PYROMANCER_ACOLYTE = 17,// get 1 pyro focus
    PYROMANCER = 18,        // get bladegrass, galeweed, and glistening ichor
    MASTER_PYROMANCER = 19, // get all pyro items
    WARLOCK = 20,           // get bogmark and hemomoss
    MASTER_WARLOCK = 21,    // get 5 warlock items
    QUEEN_KILLER = 22,      // kill Silken Mother
    KING_KILLER = 23,
    BLOAT_KILLER = 24,      // kill Bloat with his Putrid Bile hold
    SAGE = 25,              // Get Wizard, Druid, and Pyro stuff
    GURU = 26,              // get all saged items
    DIAMOND_CUTTER = 27,    // cut a diamond
    EMERALD_CUTTER = 28,    // cut an emerald
    RUBY_CUTTER = 29,       // cut a ruby
    SAILOR = 30,            // get on a sail boat
    SOUL_COLLECTOR = 31,    // collect spirit dust
    SOUL_HOARDER = 32,      // collect 20+ spirit dust
    // after quest 10
    EARTH_CHANNELER = 33,   // channel earth
    FLAME_CHANNELER = 34,   // channel fire
    MANA_CHANNELER = 35,    // channel mana
}
