/*
 * Drives the bear-building bars through GameRun and checks each drop: the event and sound it logs,
 * the hand-over to the next bar, and the colours and textures the bear ends up with. Further tests
 * follow the heart's life line into the food bar, check that the food bar's timing waits for a
 * longer line, and check the pattern order of the legs bar.
 */
using System.Globalization;
using System.Linq;
using GAF.Objects;
using UnityEngine;
using Xunit;

public class BuildTests
{
    /// <summary>One step: the drop logs its event and sound; the next bar waits for the bear's animation of
    /// `seconds`, slides in under the blocker while the old bar slides out and is destroyed; then the highlight.</summary>
    private static void Step(GameRun game, string drag, float seconds, int bar, string logged, string highlight)
    {
        var bars = BearBuilder.Instance.bars;
        game.Take();
        // Waits 0.2 s short of the bear's animation, for example 1.8 s for 2f. The invariant
        // culture keeps the command reading 1.8 rather than 1,8 where the decimal separator is a
        // comma.
        game.Do(drag, "wait " + (seconds - 0.2f).ToString(CultureInfo.InvariantCulture));
        Assert.Matches(logged, game.Output);
        Assert.False(bars[bar].activeSelf);
        Assert.True(game.Active("Blocker") && game.Active("UIBlocker"));
        // Now 0.2 s past the animation, for example 2.2 s. The new bar is active and is sliding in
        // from the right while the old bar slides out to the left, and the blocker is still up.
        game.Do("wait 0.4");
        Assert.True(bars[bar].activeSelf && game.Active("Blocker"));
        Assert.True(bars[bar - 1].transform.position.x < 0 && bars[bar].transform.position.x > 0);
        // Another 0.8 s later the old bar is destroyed and both blockers are gone.
        game.Do("wait 0.8");
        Assert.True(bars[bar - 1] == null);
        Assert.False(game.Active("Blocker") || game.Active("UIBlocker"));
        Assert.True(highlight == null || game.Active(highlight));
    }

    private static Texture Tex(GAFObject part, string property)
    {
        return part.GetComponent<Renderer>().material.GetTexture(property);
    }

    [Fact]
    public void EachDropDressesTheBearAndBringsTheNextBar()
    {
        using var game = new GameRun();
        // A drop at 450 -600 does not land on the bear: no BodyDrop is logged, and neither a
        // blocker nor Bear5 appears.
        game.Do("wait 3", "call GameController PlayClick", "wait 1", "drag Bear#3 450 -600", "wait 1");
        Assert.Equal(new Vector3(450, -800), game.Find("Bear#3").transform.position);
        Assert.DoesNotContain("BodyDrop", game.Output);
        Assert.False(game.Active("Blocker") || game.Active("Bear5"));

        Step(game, "drag Bear#3 0 0", 2f, 1, "BodyDrop {bear_id: 5}\nSound: BodyPlaced", "BodyHighlight");
        Step(game, "drag Color#3 0 0", 1f, 2, "ColorDrop {color_id: c7}\nSound: Color", null);
        Step(game, "drag Face#1 0 0", 1f, 3, "MouthDrop {mouth_id: 6}\nSound: Mouth_", "EarHighlightLeft");
        // The [\s\S]* allows other lines between the event and the sound, and the ear sound may be
        // the left, right or both variant.
        Step(game, "drag Ear#3 0 0", 2f, 4, @"EarDrop {ear_id: p3}[\s\S]*Sound: (Left|Right|Both)Ear", "HandHighlight");
        Step(game, "drag Hand#2 0 0", 1f, 5, "PawDrop {paw_id: 1}\nSound: Paw", "LegHighlightLeft");
        // After the p3 ears, the legs bar offers p3 in its first slot.
        Assert.Equal("p3", game.Find("Legs").transform.GetChild(0).name);
        Step(game, "drag Legs#2 0 0", 1f, 6, "LegDrop {leg_id: p1}\nSound: Legs", "HeartHighlight");
        // Every highlight shown during the steps has gone by the end.
        Assert.DoesNotContain(new[] { "BodyHighlight", "EarHighlightLeft", "HandHighlight", "LegHighlightLeft" }, game.Active);

        var bear = BearBehaviour.Instance;
        var body = bear.bearBody;
        var c7 = BearBuilder.Instance.colors.Single(c => c.id == "c7");
        Assert.Equal("Bear5", bear.name);
        // The chosen colour c7 reaches the body's first material as its colour multiplier,
        // brightness and saturation.
        Assert.Equal(c7.color, body.toColor[0].GetColor("_CustomColorMultiplier"));
        Assert.Equal(c7.brightness, body.toColor[0].GetFloat("_Brightness"));
        Assert.Equal(c7.saturation, body.toColor[0].GetFloat("_Saturation"));
        Assert.Same(Resources.Load<Texture>("Patterns/p3"), Tex(body.earsPat[1], "_MainTex2"));
        Assert.Same(Resources.Load<Texture>("Paws/paw2"), Tex(body.pawLeft, "_MainTex"));
        Assert.Same(Resources.Load<Texture>("Patterns/p1"), Tex(body.legsPat[0], "_MainTex2"));
        Assert.Equal(1.1f, bear.faceRoot.transform.GetChild(0).localScale.x);
    }

    [Fact]
    public void TheHeartBringsLifeThenFoodToFeed()
    {
        using var game = new GameRun();
        game.BuildBear().Take();
        UnityEngine.Random.InitState(1); // picks the first life line (3 s, starts 1.5 s after its animation)
        // Times are counted from the heart drop: the effect is showing at 1.2 s, Life1 plays by
        // 4.6 s, Bar7 is still hidden at 7.3 s, and SkipFood is sent at 7.6 s.
        game.Do("drag Heart 0 0", "wait 1.2");
        Assert.True(game.Active("HeartSetEffect"));
        Assert.Matches("Sound: HeartPlaced\nSound: HeartEffect", game.Output);
        game.Do("wait 3.4");
        Assert.Equal("Life1", BearBehaviour.Instance.Animation.name);
        Assert.Contains("Sound: Life1_", game.Output);
        game.Do("wait 2.7"); // the line ends 7.5 s after the drop
        Assert.False(game.Active("Bar7"));
        game.Do("wait 0.3", "call BearBuilder SkipFood"); // the food bar slides in
        Assert.Matches("PageOpened Feed\n.*AfterHeart shown", game.Output);
        Assert.DoesNotContain("FeedForward", game.Output);
        Assert.False(game.Active("Bar8"));

        string Food(int i) => game.Find("Food#" + i).transform.GetChild(0).name;
        var shown = Enumerable.Range(1, 4).Select(Food).ToList();
        // The four food slots show four different foods.
        Assert.Equal(4, shown.Distinct().Count());
        game.Do("wait 2").Take();
        game.Do("drag Food#1 0 0", "wait 1.1", "drag Food#2 0 0");
        Assert.Equal("Feed2", BearBehaviour.Instance.Animation.name);
        Assert.Matches($"FoodDrop {{food_id: {shown[0]}}}\nSound: Food_[\\s\\S]*FoodDrop {{food_id: {shown[1]}}}\nSound: MMM_", game.Output);
        var now = Enumerable.Range(1, 4).Select(Food).ToList();
        Assert.Equal(4, now.Distinct().Count());
        // The two refilled slots offer foods that none of the first four slots showed.
        Assert.Empty(now.Take(2).Intersect(shown));

        // A second SkipFood leaves the food bar: FeedForward is logged, Bar8 slides in, and bar 7
        // is destroyed.
        game.Do("call BearBuilder SkipFood", "wait 1");
        Assert.Contains("FeedForward", game.Output);
        Assert.True(game.Active("Bar8") && BearBuilder.Instance.bars[7] == null);
    }

    [Fact]
    public void SnowflakeLinesStartLaterAndTheFoodWaitsForThem()
    {
        using var game = new GameRun();
        game.BuildBear().Take();
        UnityEngine.Random.InitState(2); // picks the snowflake line: 5 s after the life animation starts (3 s)
        // With this seed the snowflake sound is still silent at 7.8 s and is heard at 8.2 s. Bar7
        // is still hidden at 10.8 s and shows at 11.2 s.
        game.Do("drag Heart 0 0", "wait 7.8");
        Assert.Equal("Life3", BearBehaviour.Instance.Animation.name);
        Assert.DoesNotContain("Sound: Snowflake", game.Output);
        game.Do("wait 0.4");
        Assert.Contains("Sound: Snowflake_falls_sound_effect__Bear_blows_", game.Output);
        game.Do("wait 2.6"); // the line ends 11 s after the drop
        Assert.False(game.Active("Bar7"));
        game.Do("wait 0.4");
        Assert.True(game.Active("Bar7"));
    }

    [Fact]
    public void TheLegsBarPutsTheEarsPatternFirstAndSkipsItInTheRotation()
    {
        using var game = new GameRun();
        // The second build's ears bar goes on to p7, p8, ...; its legs bar goes on from p7 (the first stopped at p6).
        game.BuildBear().Do("call GameController RestartClick", "wait 1", "drag Bear#2 0 0", "wait 3", "drag Color#3 0 0", "wait 2",
            "drag Face#1 0 0", "wait 2", "drag Ear#2 0 0", "wait 3", "drag Hand#2 0 0", "wait 2");
        var legs = BearBuilder.Instance.legsSlots.Select(d => d.transform.GetChild(0).name);
        // The first slot holds the ears' pattern p8, and the other slots go on with the rotation
        // from p7 without repeating p8.
        Assert.Equal(new[] { "p8", "p7", "p1", "p2", "p3", "p4" }, legs);
    }
}
