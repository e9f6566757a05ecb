/*
 * Pins the behaviour of the GameEngineMath helpers, the seeded GameEngineFixedRandom and the
 * dictionary TryGetValue overload, with worked values. It also covers MultiplierSorter and the
 * PlatformSpecific values. Only the sorter test boots the host, since it creates GameObjects. The
 * fixed random is a shared instance, so each test reseeds it before relying on a sequence.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MathTests
{
    [Fact]
    public void ScaleValueMapsBetweenRangesAndTheClampedFormsStayInside()
    {
        // 5 is halfway through 0..10, so it maps halfway through 100..200, giving 150. The clamped
        // form keeps 20 at the top, 200.
        Assert.Equal(150f, GameEngineMath.ScaleValueWithSource(5, 0, 10, 100, 200), 3);
        Assert.Equal(200f, GameEngineMath.ScaleValueWithSourceClamped(20, 0, 10, 100, 200), 3);
        // The inverted forms map 0..10 onto 100..0, so 2 gives 80. Clamped, 20 stops at 0.
        Assert.Equal(80f, GameEngineMath.ScaleValueInvertedWithSource(2, 0, 10, 100, 0), 3);
        Assert.Equal(0f, GameEngineMath.ScaleValueInvertedWithSourceClamped(20, 0, 10, 100, 0), 3);
    }

    [Fact]
    public void AnglesAreMeasuredFromTheirAxesAndDifferencesTakeTheShortWay()
    {
        // The deprecated form gives 90 for +x, while ToAngleD gives 90 for +y, so their reference
        // axes differ.
        Assert.Equal(90f, GameEngineMath.DeprecatedToAngleD(new Vector2(1, 0)), 3);
        Assert.Equal(90f, GameEngineMath.ToAngleD(new Vector2(0, 1)), 3);
        // The expected -90 matches the direction from point (1,1) to point (1,0), which is
        // straight down.
        Assert.Equal(-90f, GameEngineMath.AngleFromToD(new Vector2(1, 1), new Vector2(1, 0)), 3);
        Assert.Equal(180f, GameEngineMath.DeprecatedAngle(Vector2.zero, new Vector2(0, 1)), 3);
        // The bool selects radians (true) or degrees (false).
        Assert.Equal(Mathf.PI / 2, GameEngineMath.VectorToAngle(new Vector2(0, 2), true), 4);
        Assert.Equal(90f, GameEngineMath.VectorToAngle(new Vector2(0, 2), false), 3);
        Vector2 up = GameEngineMath.AngleDToVector(90);
        Assert.Equal(0f, up.x, 4);
        Assert.Equal(1f, up.y, 4);

        // The difference takes the short way across ±180 and has no sign: -170 and 170 are 20
        // apart in either order.
        Assert.Equal(20f, GameEngineMath.GetAngleDifferenceBetweenDAngles(-170, 170), 3);
        Assert.Equal(20f, GameEngineMath.GetAngleDifferenceBetweenDAngles(170, -170), 3);
        Assert.Equal(20f, GameEngineMath.GetAngleDifferenceBetweenDAngles(10, 30), 3);
        Assert.Equal(20f, GameEngineMath.GetAngleDifferenceBetweenDAngles(-30, -10), 3);
    }

    [Fact]
    public void RectTestsKnowWhichEdgeIsTopAndDistanceIsToTheNearestEdgeOrCorner()
    {
        // With top-left rects, y = 10 is the top edge and the rect reaches down to 5. So y = 7 is
        // inside, and y = 11 is outside unless a margin of 1 is allowed.
        var topLeft = new Rect(0, 10, 5, 5);
        Assert.True(GameEngineMath.DoesLeftTopRectContainPoint(topLeft, new Vector2(2, 7)));
        Assert.False(GameEngineMath.DoesLeftTopRectContainPoint(topLeft, new Vector2(2, 11)));
        Assert.True(GameEngineMath.DoesLeftTopRectContainPoint(topLeft, new Vector2(2, 11), 1));
        // With bottom-left rects, the top edge at y = 5 still counts as inside, while 6 does not.
        Assert.True(GameEngineMath.DoesLeftBottomRectContainPoint(new Rect(0, 0, 5, 5), new Vector2(2, 5)));
        Assert.False(GameEngineMath.DoesLeftBottomRectContainPoint(new Rect(0, 0, 5, 5), new Vector2(2, 6)));

        // The rect covers x 3..5 and y 4..6. From the origin the nearest point is the corner
        // (3,4), giving 3-4-5, so 5. From (8,10) the corner (5,6) also gives 5.
        var rect = new Rect(3, 4, 2, 2);
        Assert.Equal(5f, GameEngineMath.DistancePointToRectangle(Vector2.zero, rect), 4);
        Assert.Equal(5f, GameEngineMath.DistancePointToRectangle(new Vector2(8, 10), rect), 4);
        // These points lie diagonally off a corner, 2 away on each axis, so the distance is √8.
        // Beside an edge it is 2, and inside it is 0.
        Assert.Equal(Mathf.Sqrt(8), GameEngineMath.DistancePointToRectangle(new Vector2(1, 8), rect), 4);
        Assert.Equal(Mathf.Sqrt(8), GameEngineMath.DistancePointToRectangle(new Vector2(7, 2), rect), 4);
        Assert.Equal(2f, GameEngineMath.DistancePointToRectangle(new Vector2(1, 5), rect), 4);
        Assert.Equal(2f, GameEngineMath.DistancePointToRectangle(new Vector2(7, 5), rect), 4);
        Assert.Equal(2f, GameEngineMath.DistancePointToRectangle(new Vector2(4, 8), rect), 4);
        Assert.Equal(2f, GameEngineMath.DistancePointToRectangle(new Vector2(4, 2), rect), 4);
        Assert.Equal(0f, GameEngineMath.DistancePointToRectangle(new Vector2(4, 5), rect));
    }

    [Fact]
    public void RandomBoolChanceIsAPercentage()
    {
        var seen = new HashSet<bool>();
        for (int i = 0; i < 500; i++)
        {
            // A chance of 0 never gives true and 100 always does. Over 500 draws, the default
            // chance yields both values.
            Assert.False(GameEngineMath.GetRandomBool(0));
            Assert.True(GameEngineMath.GetRandomBool(100));
            seen.Add(GameEngineMath.GetRandomBool());
        }
        Assert.Equal(2, seen.Count);
    }

    [Fact]
    public void FixedRandomRepeatsTheSameSequenceForASeedWithInclusiveRanges()
    {
        GameEngineFixedRandom random = GameEngineFixedRandom.Instance;
        random.Seed(1);
        Assert.Equal(new[] { 41, 18467, 6334 }, new[] { random.Random(), random.Random(), random.Random() });

        random.Seed(1);
        // After Seed(1) the first draw is 41. 10 + 41 % 6 = 15 shows both bounds are inclusive.
        Assert.Equal(10 + 41 % 6, random.Random(10, 15));
        // A one-value range still uses up a draw (18467), which is why the float call gets 6334: 1
        // + 6334 * 0.0001 = 1.6334.
        Assert.Equal(7, random.Random(7, 7));
        Assert.Equal(1 + (6334 % 10001) * 0.0001f, random.Random(1f, 2f), 4);
        Assert.False(random.RandomBool());
        Assert.True(random.RandomBool());

        random.Seed(7);
        // Over 2000 draws, 0..3 hits both ends, and the float range reaches above 9.
        var values = Enumerable.Range(0, 2000).Select(_ => random.Random(0, 3)).ToList();
        Assert.Equal(new[] { 0, 1, 2, 3 }, values.Distinct().OrderBy(v => v));
        Assert.Contains(Enumerable.Range(0, 2000).Select(_ => random.Random(0f, 10f)), v => v > 9f);
    }

    [Fact]
    public void FixedRandomBoolWithChanceIsAPercentage()
    {
        GameEngineFixedRandom random = GameEngineFixedRandom.Instance;
        random.Seed(3);
        for (int i = 0; i < 2000; i++)
        {
            Assert.False(random.RandomBool(0));
            Assert.True(random.RandomBool(100));
        }
    }

    [Fact]
    public void TryGetValueReadsExactAndConvertibleValuesAndFailsOtherwise()
    {
        var data = new Dictionary<string, object> { { "coins", 25 }, { "xp", 300L }, { "name", "Leo" }, { "team", null } };

        // An int stored as an int is read exactly, and a long is converted to int.
        Assert.True(data.TryGetValue("coins", out int coins));
        Assert.Equal(25, coins);
        Assert.True(data.TryGetValue("xp", out int xp));
        Assert.Equal(300, xp);
        // A string that is not a number fails and leaves the out value 0. A null value or a
        // missing key also fails, and the missing one leaves null.
        Assert.False(data.TryGetValue("name", out int notANumber));
        Assert.Equal(0, notANumber);
        Assert.False(data.TryGetValue("team", out string team));
        Assert.False(data.TryGetValue("missing", out string missing));
        Assert.Null(missing);
        // A null dictionary returns false without throwing.
        Assert.False(((Dictionary<string, object>)null).TryGetValue("coins", out int none));
    }

    [Fact]
    public void MultipliersSortByXThenYThenZLargestFirst()
    {
        TestHost.Boot();
        // Builds a Multiplier on a new GameObject at the given position, with a SphereCollider
        // added before it.
        Multiplier At(float x, float y, float z)
        {
            var go = new GameObject("m");
            go.transform.position = new Vector3(x, y, z);
            go.AddComponent<SphereCollider>();
            return go.AddComponent<Multiplier>();
        }
        Multiplier a = At(1, 0, 0), b = At(3, 0, 0), c = At(1, 2, 0), d = At(1, 2, 5), e = At(1, 2, 5);
        var list = new List<Multiplier> { a, b, c, d };

        list.Sort(new MultiplierSorter());

        // The order is largest x first (b), then largest y, then largest z among equal x and y (d
        // before c). a, with the smallest y, comes last. Equal positions compare as 0.
        Assert.Equal(new[] { b, d, c, a }, list);
        Assert.Equal(0, new MultiplierSorter().Compare(d, e));
    }

    [Fact]
    public void PlatformValuesUseTheDeviceValueAndIgnoreEditorOverrides()
    {
        var link = new PlatformSpecificString { fallback = "https://example.com", overrideInsideEditor = true, overrideInsideEditorValue = "editor" };
        // The editor override is ignored, so get returns the fallback until set replaces it.
        Assert.Equal("https://example.com", link.get());
        link.set("market://details");
        Assert.Equal("market://details", link.get());

        var flag = new PlatformSpecificBool { android = false, overrideInsideEditor = true, overrideInsideEditorValue = true };
        // The bool and the int likewise return their android value, not the override.
        Assert.False(flag.get());
        var number = new PlatformSpecificInt { android = 3, overrideInsideEditor = true, overrideInsideEditorValue = 9 };
        Assert.Equal(3, number.get());
    }
}
