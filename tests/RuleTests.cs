/*
 * Checks the rules beneath the jobs one at a time, mostly by calling a game method directly rather
 * than pressing keys. Scoring and wave display take fixed note strings, which Notes turns into
 * FrequencyNote values. Mood, the creature's choice and victory run on a loaded stage's creature
 * and controller. The InlineData numbers agree with slot strengths of 0.13, 0.12 and 0.11, a
 * strength of 0.1 for a Boost or Degrade note itself, and factors of 1.1 and 0.9.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the jobs rest on: scoring, mood, the creature's choice, victory, map, display.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Each character becomes the FrequencyNote of that name, so "FAD" gives F, A, D; any other
    /// character makes Enum.Parse throw.
    /// </summary>
    private static FrequencyNote[] Notes(string notes)
    {
        return notes.Select(n => Enum.Parse<FrequencyNote>(n.ToString())).ToArray();
    }

    [Theory]
    [InlineData("AAD", 0f, 0f, 0.11f, 0.11f, 0f, 0f)]      // a repeated pair scores 0, the third keeps its slot
    [InlineData("BDD", 0.13f, 0f, 0f, -0.13f, 0f, 0f)]     // the second pair too
    [InlineData("FAD", 0.1f, 0.132f, 0.11f, 0.11f, 0.132f, 0f)]  // Boost on the left scales its right neighbour
    [InlineData("AGD", 0.117f, 0.1f, 0.099f, 0.099f, 0.117f, 0f)] // Degrade in the middle scales both
    [InlineData("ADF", 0.13f, 0.132f, 0.1f, 0.132f, 0.13f, 0f)]  // Boost on the right scales its left neighbour
    [InlineData("AEC", 0.13f, 0.12f, 0.11f, 0f, 0.02f, 0.12f)]   // fear cancels anger; E is neutrality
    public void GetTurnFrequencies_ScoresSlotsPairsBoostDegradeAndOpposites(string notes, float s0, float s1, float s2, float happiness, float anger, float neutrality)
    {
        var holder = new GameObject("GameController");
        holder.SetActive(false);
        var controller = holder.AddComponent<GameController>();
        // Tracing FAD: F scores 0.1, A in the middle is boosted to 0.12 × 1.1 = 0.132 anger, and D
        // keeps slot three's 0.11 happiness.
        var turn = controller.GetTurnFrequencies(Notes(notes), false);
        Assert.Equal(new[] { s0, s1, s2 }, turn.NoteStrength, (a, b) => Math.Abs(a - b) < 1e-5f);
        Assert.Equal(happiness, turn.Happiness, 5);
        Assert.Equal(anger, turn.Anger, 5);
        Assert.Equal(neutrality, turn.Neutrality, 5);
        Assert.Equal(notes.Select(n => GameController.GetNoteEmotion(Enum.Parse<FrequencyNote>(n.ToString()))), turn.Emotions);
        Assert.All(turn.customClips, Assert.Null);
    }

    [Fact]
    public void ApplyTurn_NeutralityPullsTowardZeroWithoutFlippingSign_ScaledByMultiplier()
    {
        LoadWonStage();
        // 0.3 − 0.5 and −0.3 + 0.5 would cross zero, so both values stop at 0.
        Ai.ApplyTurn(Turn(0.3f, -0.3f, 0.5f), 1f);
        Assert.Equal(0f, Ai.Happiness);
        Assert.Equal(0f, Ai.Anger);

        // At multiplier 0.2 the changes are −0.1 and +0.1, and neutrality of 0.1 brings both back
        // to 0.
        Ai.ApplyTurn(Turn(-0.5f, 0.5f, 0.5f), 0.2f);
        Assert.Equal(0f, Ai.Happiness);
        Assert.Equal(0f, Ai.Anger);

        // At 0.4 the same happens with 0.2, within six decimals for float rounding.
        Ai.ApplyTurn(Turn(0.5f, -0.5f, 0.5f), 0.4f);
        Assert.Equal(0f, Ai.Happiness, 6);
        Assert.Equal(0f, Ai.Anger, 6);
        Ai.ApplyTurn(Turn(1f, 0f), 0.2f);
        Assert.Equal(0.2f, Ai.Happiness, 6);
    }

    [Theory]
    [InlineData(0.2f, AIHandler.EmotionLevel.None, EmotionType.Neutral)]
    [InlineData(0.25f, AIHandler.EmotionLevel.Low, EmotionType.Happy)]
    [InlineData(0.4f, AIHandler.EmotionLevel.Low, EmotionType.Happy)]
    [InlineData(-0.45f, AIHandler.EmotionLevel.Medium, EmotionType.Sad)]
    [InlineData(0.7f, AIHandler.EmotionLevel.Medium, EmotionType.Happy)]
    [InlineData(0.75f, AIHandler.EmotionLevel.High, EmotionType.Happy)]
    [InlineData(1f, AIHandler.EmotionLevel.Trigger, EmotionType.Happy)]
    public void Mood_BandEdges(float happiness, AIHandler.EmotionLevel level, EmotionType mood)
    {
        // The rows mark band edges by size: 0.2 None, 0.25 to 0.4 Low, 0.45 to 0.7 Medium, 0.75
        // High and 1 Trigger; below Low the mood is Neutral.
        LoadWonStage();
        Ai.ApplyTurn(Turn(happiness, 0f), 1f);
        Assert.Equal(level, Ai.HappinessLevel);
        Assert.Equal(mood, Ai.CurrentEmotion);
        Assert.Equal(mood.ToString(), Get<Animator>("Enemy").stateName);

        // Adding (−h, h) moves happiness back to 0 and anger to h, so the same band is checked on
        // the anger axis; for the −0.45 row, anger becomes −0.45.
        Ai.ApplyTurn(Turn(-happiness, happiness), 1f);
        Assert.Equal(level, Ai.AngerLevel);
    }

    [Fact]
    public void Mood_TiesGoToHappiness_AngerNeedsAStrictlyLargerValue()
    {
        LoadWonStage();
        // Sizes 0.5 and 0.5 tie, and happiness wins; adding −0.6 leaves happiness at −0.1 and
        // anger at −0.5, so fear wins.
        Ai.ApplyTurn(Turn(0.5f, -0.5f), 1f);
        Assert.Equal(EmotionType.Happy, Ai.CurrentEmotion);
        Ai.ApplyTurn(Turn(-0.6f, 0f), 1f);
        Assert.Equal(EmotionType.Fear, Ai.CurrentEmotion);
    }

    [Theory]
    [InlineData(0f, 0f, "EAE|EEE|E([^E])\\1")]                  // neutral counts as Low
    [InlineData(0.3f, 0f, "DBD|EDE|DAA|DBB|DCC|DEE|DFF|DGG")]    // Low: a doubled random note, any but D
    [InlineData(0.3f, -0.25f, "DCG|DBD|EDE|D([^D])\\1")]        // Low with fear beside it
    [InlineData(0.5f, 0f, "DGD|DBD|DED")]                       // Medium
    [InlineData(-0.3f, 0.5f, "ABA|AGA|ACA|AEA")]                // Medium anger with sadness beside it
    [InlineData(0.8f, 0f, "DFD")]                               // High
    [InlineData(0.8f, 0.3f, "DAD|DFD")]                         // High, a Low second emotion: no Boost pattern
    [InlineData(0.8f, -0.5f, "DFC|DCD|DFD")]                    // High, a Medium second emotion
    public void ChooseTurnFrequencies_PlaysEachPatternOfItsLevel(float happiness, float anger, string patterns)
    {
        LoadWonStage();
        Ai.ApplyTurn(Turn(happiness, anger), 1f);
        var choices = Enumerable.Range(0, 300).Select(seed =>
        {
            UnityEngine.Random.InitState(seed);
            return string.Concat(Ai.ChooseTurnFrequencies());
        }).ToList();
        foreach (var pattern in patterns.Split('|'))
        {
            // Anchored at both ends, E([^E])\1 matches E followed by one note other than E played
            // twice.
            Assert.Contains(choices, c => Regex.IsMatch(c, "^" + pattern + "$"));
        }
        // The alternation sits inside (?: ) so that ^ and $ bind to all of it, not only to the
        // first and last pattern.
        Assert.All(choices, c => Assert.Matches("^(?:" + patterns + ")$", c));
    }

    [Theory]
    [InlineData(0f, 1f, "AngryJuiceLevel", "Anger")]
    [InlineData(0f, -1f, "FearJuiceLevel", "Fear")]
    [InlineData(1f, 0f, "HappyJuiceLevel", "Joy")]
    [InlineData(-1f, 0f, "SadJuiceLevel", "Sad")]
    public void Victory_CollectsTheMoodsJuice_UnlessItsJarIsFull(float happiness, float anger, string level, string juice)
    {
        // The jar is chosen by field name through reflection and set to 0.8, so a collection of
        // 0.5 takes it to 1.3.
        var field = typeof(DataManager).GetField(level);
        field.SetValue(Data, 0.8f);
        LoadWonStage();
        Ai.ApplyTurn(Turn(happiness, anger), 1f);
        // The Ending state is forced instead of won through play; 2.1 s of frames let the result
        // text appear.
        Controller.SetState(GameController.GameState.Ending);
        EngineLoop.Run(2.1f);
        Assert.Equal("Collected 50 oz of " + juice + " Juice!", Text("FinishResult"));
        Assert.Equal(1.3f, (float)field.GetValue(Data), 5);

        // The jar keeps its 1.3 across the reset, so a second win finds it full, collects nothing
        // and leaves it at 1.3.
        EngineLoop.Reset();
        Load("Stage1");
        Ai.ApplyTurn(Turn(happiness, anger), 1f);
        Controller.SetState(GameController.GameState.Ending);
        EngineLoop.Run(2.1f);
        Assert.Equal(juice + " Juice is already at maximum capacity, nothing was collected!", Text("FinishResult"));
        Assert.Equal(1.3f, (float)field.GetValue(Data), 5);
    }

    [Fact]
    public void Victory_MarksTheStageCompleteOnce()
    {
        Load("Stage4");
        Keys(KeyCode.Space, KeyCode.Space);
        Controller.SetState(GameController.GameState.Ending);
        EngineLoop.Run(2.1f);
        Controller.SetState(GameController.GameState.Ending);
        EngineLoop.Run(2.1f);
        Assert.Equal(new[] { 4 }, Data.CompletedLevels);
    }

    [Fact]
    public void Map_RedirectsOnlyWhenAllJarsAreFullOrTheSecretEndingIsComing()
    {
        Data.AngryJuiceLevel = Data.FearJuiceLevel = Data.HappyJuiceLevel = 1f;
        Load("MapScene");
        Assert.Equal("MapScene", Scene);

        // With all four jars full and the game already completed, the map stays but sets
        // SecretEndingComing, and the next load goes to SecretEnding.
        Data.SadJuiceLevel = 1f;
        Data.GameCompleted = true;
        Load("MapScene");
        Assert.Equal("MapScene", Scene);
        Assert.True(Data.SecretEndingComing);

        Load("MapScene");
        Assert.Equal("SecretEnding", Scene);
    }

    [Theory]
    [InlineData("AAD", "0%", "0%", null, "CollideRight", "CollideLeft", "DefaultAnim")]
    [InlineData("DAA", "13%", "0%", "0%", "DefaultAnim", "CollideRight", "CollideLeft")]
    [InlineData("GAD", "DEGRADE", null, null, "DefaultAnim", "DegradeAnim", "DefaultAnim")]
    [InlineData("AGD", null, "DEGRADE", null, "DegradeAnim", "DefaultAnim", "DegradeAnim")]
    [InlineData("FAA", "BOOST", "0%", "0%", "DefaultAnim", "CollideRight", "CollideLeft")]
    [InlineData("ADF", "13%", null, "BOOST", "DefaultAnim", "BoostAnim", "DefaultAnim")]
    public void ShowWaveStrengths_PercentsAndAnimations(string notes, string p0, string p1, string p2, string a0, string a1, string a2)
    {
        LoadWonStage();
        var hud = Get<HudManager>("Hud");
        // Repeated pairs show 0% with CollideRight and CollideLeft. F and G show BOOST or DEGRADE
        // in their own slot, and their neighbours play BoostAnim or DegradeAnim unless they are
        // colliding, as FAA shows. A null expected percent is left unchecked.
        hud.playerWaveDisplay.ShowWaveStrengths(Controller.GetTurnFrequencies(Notes(notes), false));
        var percents = new[] { p0, p1, p2 };
        var anims = new[] { a0, a1, a2 };
        for (int i = 0; i < 3; i++)
        {
            if (percents[i] != null)
            {
                Assert.Equal(percents[i], Text("PlayerWave" + (i + 1) + "Percent"));
            }
            Assert.Equal(anims[i], Get<Animator>("PlayerWave" + (i + 1)).stateName);
        }
    }

    [Fact]
    public void GenerateSample_StepsThePhase_CopiesToTheRightChannel_WrapsAfterAFullTurn()
    {
        // Eight floats at two channels make four frames; the phase steps by π/4 before each write,
        // so frame 0 holds 0.5 · sin(π/4) and the phase ends at π.
        var data = new float[8];
        double phase = 0;
        SineAudioGenerator.GenerateSample(data, 2, 12000, 0.5, ref phase);
        Assert.Equal(Math.PI, phase, 9);
        for (int frame = 0; frame < 4; frame++)
        {
            Assert.Equal(0.5 * Math.Sin((frame + 1) * Math.PI / 4), data[2 * frame], 6);
            Assert.Equal(data[2 * frame], data[2 * frame + 1]);
        }

        var mono = new float[2];
        // Starting 0.1 short of 2π, the phase passes a full turn and is brought back within it,
        // ending at π/4 with the second sample at sin(π/4).
        phase = 2 * Math.PI - 0.1;
        SineAudioGenerator.GenerateSample(mono, 1, 12000, 1, ref phase);
        Assert.Equal(Math.Sin(Math.PI / 4), mono[1], 6);
        Assert.Equal(Math.PI / 4, phase, 9);
    }

    [Fact]
    public void GenerateWaveImage_DrawsTheCurveOnABlankTexture()
    {
        LoadWonStage();
        var hud = Get<HudManager>("Hud");
        var texture = hud.GenerateWaveImage(440).texture;
        var samples = new float[hud.sampleSize];
        double phase = 0;
        SineAudioGenerator.GenerateSample(samples, 2, 440, 0.5, ref phase);
        // Every 97th sample i must be drawn at column width · i / length and row height · (s + 1)
        // / 2, so −1 maps to the bottom row and +1 to the top.
        for (int i = 0; i < samples.Length; i += 97)
        {
            Assert.Equal(hud.waveformColor, texture.GetPixel(hud.waveImageWidth * i / samples.Length, (int)(hud.waveImageHeight * (samples[i] + 1f) / 2f)));
        }
        Assert.Equal(new Color(), texture.GetPixel(0, hud.waveImageHeight - 1));
        Assert.Equal(new Color(), texture.GetPixel(hud.waveImageWidth - 1, 0));
    }

    [Fact]
    public void SpeechDisplay_LooksThePortraitUpOnlyForANewOrReturningSpeaker()
    {
        LoadWonStage();
        var speech = Get<SpeechDisplay>("SpeechPanel");
        var portrait = Get<Image>("Portrait");
        speech.ShowText(SpeechDisplay.SpeakerCharacters.AI, "one");
        Assert.Same(speech.mappings[0].spriteImage, portrait.sprite);
        // A second line from the same speaker leaves the cleared sprite unset.
        portrait.sprite = null;
        speech.ShowText(SpeechDisplay.SpeakerCharacters.AI, "two");
        Assert.Null(portrait.sprite);
        Assert.Equal("two", Text("Speech"));

        speech.ShowText(SpeechDisplay.SpeakerCharacters.Navigator, "three");
        Assert.Same(speech.mappings[1].spriteImage, portrait.sprite);
        speech.HideText();
        // With only the first mapping left, the Navigator has no portrait, so the sprite stays
        // null.
        speech.mappings = new[] { speech.mappings[0] };
        speech.ShowText(SpeechDisplay.SpeakerCharacters.Navigator, "four");
        Assert.Null(portrait.sprite);
    }
}
