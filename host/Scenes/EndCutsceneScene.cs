// The end of the game ("end_cutscene"): the story pages, then the ending stats with the voice-over;
// Next steps the pages (confirm or a click), cancel skips, and past the last page the title loads.
// Also the splash scene ("splash"), whose image fades in and out before the title.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The story pages are pictures (missing art): each stands here as its caption.
    public static readonly string[] EndStoryPages = { "The End 1 of 3", "The End 2 of 3", "The End 3 of 3" };

    /// <summary>
    /// Each pair becomes one stat row on the ending page, in this order. The item is the
    /// collectable the row reads and the label is its caption, so the first row, Stat0, is paired
    /// with DIAMOND_SHARD_COLLECTED_TOTAL and captioned "Diamond Shards".
    /// </summary>
    static readonly (Collectables item, string label)[] EndStats =
    {
        (Collectables.DIAMOND_SHARD_COLLECTED_TOTAL, "Diamond Shards"),
        (Collectables.EMERALD_SHARD_COLLECTED_TOTAL, "Emerald Shards"),
        (Collectables.RUBY_SHARD_COLLECTED_TOTAL, "Ruby Shards"),
        (Collectables.DIAMOND_COLLECTED_TOTAL, "Diamonds"),
        (Collectables.EMERALD_COLLECTED_TOTAL, "Emeralds"),
        (Collectables.RUBY_COLLECTED_TOTAL, "Rubies"),
        (Collectables.SPIRIT_DUST_COLLECTED_TOTAL, "Spirit Dust"),
        (Collectables.ENEMY_COLLECTED_TOTAL, "Enemies"),
    };

    static void BuildEndCutscene()
    {
        new GameObject("InputControl").AddComponent<InputControl>();
        var canvas = UI("Canvas", null);
        canvas.AddComponent<Canvas>();
        // Moves the canvas to the middle of the screen in pixels: on a 1920 by 1080 screen it sits
        // at (960, 540, 0).
        canvas.transform.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        var selection = canvas.AddComponent<ArgonSelectionManager>();

        var book = UI("StoryBook", canvas.transform);
        var player = book.AddComponent<StoryBookPlayer>();
        player.nextClip = EngineHost.Clip("sounds/ui/next_page", 0.3f);
        // One slot more than there are story pages. Slots 0 to 2 take the three captioned pages
        // and the last slot is left for the stats page, which is filled in once that page exists.
        var slides = new GameObject[EndStoryPages.Length + 1];
        for (int i = 0; i < EndStoryPages.Length; i++)
        {
            // Page objects count from 1 (Page1 to Page3) while the index counts from 0.
            slides[i] = UI("Page" + (i + 1), book.transform);
            Label("Caption", slides[i].transform, EndStoryPages[i]);
        }

        var statsPage = UI("EndingStats", book.transform);
        // The stats page always takes the final slot, so the player reaches it only after every
        // story page.
        slides[slides.Length - 1] = statsPage;
        var ending = statsPage.AddComponent<EndingStats>();
        ending.statPopupClip = EngineHost.Clip("sounds/ui/stat_popup", 0.3f);
        ending.endDroneClip = EngineHost.Clip("sounds/music/end_drone", 4f);
        // The theme gets its own AudioSource on the stats page, apart from the voice-over's source
        // added below, so the music and the voice-over can sound at the same time.
        ending.music = statsPage.AddComponent<AudioSource>();
        ending.music.clip = EngineHost.Clip("sounds/music/end_theme", 120f);
        var rows = new GameObject[EndStats.Length];
        for (int i = 0; i < rows.Length; i++)
        {
            // Stat rows count from 0 (Stat0 to Stat7), unlike the story pages, which count from 1.
            rows[i] = UI("Stat" + i, statsPage.transform);
            var stat = rows[i].AddComponent<EndStat>();
            stat.item = EndStats[i].item;
            stat.label = EndStats[i].label;
            // The caption and amount texts start empty; nothing here writes them, and the
            // component only receives the item, the caption and the two text objects.
            stat.textLabel = Label("Label", rows[i].transform, "");
            stat.textAmount = Label("Amount", rows[i].transform, "");
        }
        ending.stats = rows;
        ending.timeText = Label("TotalTime", statsPage.transform, "");
        ending.scoreText = Label("FinalScore", statsPage.transform, "");
        var vo = statsPage.AddComponent<EndScreenVO>();
        vo.soundSource = statsPage.AddComponent<AudioSource>();
        vo.voClip = EngineHost.Clip("sounds/vo/ending", 20f);
        // The slides are handed to the player only after the stats page and its rows are built, so
        // every slot is filled when it gets them.
        player.slides = slides;

        ArgonSelectable next = Button("Next", canvas.transform, "Next", 4);
        EngineHost.Wire(next.onClick, player, "Next");
        // Cancel on the same button goes to Skip rather than Next, so a single control both steps
        // and skips.
        EngineHost.Wire(next.onCancel, player, "Skip");
        // Next starts out selected, so the confirm input works at once without a click.
        selection.currentSelection = next;

        var black = UI("Black", canvas.transform);
        player.blackScreen = black.AddComponent<Image>();
    }

    static void BuildSplash()
    {
        var canvas = UI("Canvas", null);
        canvas.AddComponent<Canvas>();
        var image = UI("Splash", canvas.transform).AddComponent<Image>();
        // The Splash component sits on its own object, outside the canvas, and is given only the
        // image. It is the only thing here that refers to that image.
        new GameObject("Splash").AddComponent<Splash>().mySplash = image;
    }
}
