/*
 * Plays the game scene by scene through GameTest's helpers, one test per job, from the title to
 * the secret ending. Each test loads a scene and drives it with keys, clicks and seconds of frames
 * on EngineLoop. It then reads back texts, the selection, animator states, DataManager fields, the
 * quit flag and the mixed audio. A test that starts a second scenario calls EngineLoop.Reset
 * itself before loading again.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job of the game, played through the start's scenes.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void Title_ShowsStoryAfterFirstSecond_ContinueLoadsTutorial_ShipAndDecalGo()
    {
        Load("Title");
        var ship = Find("Ship");
        var sound = Get<AudioSource>("ButtonSound");
        // Space pressed before the first second has run must leave the story hidden.
        Press(KeyCode.Space);
        Assert.False(Shown("Story"));

        EngineLoop.Run(1f);
        Press(KeyCode.Space);
        Assert.True(Shown("Story"));
        Assert.False(Shown("Menu"));
        Assert.Equal("Continue", Selected);
        Assert.True(ship.transform.position.z > 100f);

        // The decal is gone after four more seconds while the ship stays; five more seconds remove
        // the ship too.
        EngineLoop.Run(4f);
        Assert.Null(Find("Decal"));
        Assert.NotNull(Find("Ship"));
        EngineLoop.Run(5f);
        Assert.Null(Find("Ship"));

        // sound was fetched in Title, so this checks Title's ButtonSound after Return has loaded
        // Tutorial.
        Press(KeyCode.Return);
        Assert.True(sound.isPlaying);
        Assert.Equal("Tutorial", Scene);
    }

    [Fact]
    public void Title_EscapeOrQuitQuits()
    {
        Load("Title");
        EngineLoop.Run(1f);
        Press(KeyCode.Escape);
        Assert.True(EngineLoop.QuitRequested);

        EngineLoop.Reset();
        Load("Title");
        Click("Quit");
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void Tutorial_LinesAdvance_CreaturePlaysThreeNotes_HudReturns_PlayerTurnStarts()
    {
        Load("Tutorial");
        Assert.StartsWith("Howdy ho Navigator!", Text("Speech"));
        Assert.False(Shown("GameHud"));
        Keys(KeyCode.Space, KeyCode.Space, KeyCode.Space, KeyCode.Space);
        Assert.Equal("Ok.. um... I come in peace?", Text("Speech"));
        Assert.Empty(EngineLoop.AudioOutput);

        Press(KeyCode.Space, 1.6f);
        var notes = new[] { "EnemyWave1Note", "EnemyWave2Note", "EnemyWave3Note" }.Select(Text).ToArray();
        // Contains(note, "ABCDEFG") requires each note text to occur in that string, so a single
        // letter from A to G passes.
        Assert.All(notes, note => Assert.Contains(note, "ABCDEFG"));
        Assert.NotEqual("130%", Text("EnemyWave1Percent"));
        // AudioOutput is interleaved stereo, as Pitch reads it, so this range is one to two
        // seconds at 48000 frames a second.
        Assert.InRange(EngineLoop.AudioOutput.Count, 2 * 48000, 4 * 48000);
        Assert.Equal("What was that!?", Text("Speech"));

        for (int line = 0; line < 5; line++)
        {
            Press(KeyCode.Space);
        }
        EngineLoop.Frame();
        Assert.True(Shown("GameHud"));
        // The cursor starts on A, so one RightArrow that shows B proves that the player's turn
        // takes input.
        Keys(KeyCode.Space, KeyCode.Space, KeyCode.Space);
        Assert.False(Shown("SpeechPanel"));
        Press(KeyCode.RightArrow);
        Assert.Equal("B", Text("PlayerWave1Note"));
    }

    [Fact]
    public void PlayerTurn_CursorWraps_ThirdPickScoresPlaysAndAppliesTheTurn()
    {
        LoadWonStage();
        // LeftArrow from A wraps to G and RightArrow returns to A, so the seven notes form a ring.
        Press(KeyCode.LeftArrow);
        Assert.Equal("G", Text("PlayerWave1Note"));
        Press(KeyCode.RightArrow);
        Assert.Equal("A", Text("PlayerWave1Note"));
        Assert.Same(Controller.switchFreqClip, Controller.menuAudio.clip);

        Press(KeyCode.Space);
        Assert.Same(Controller.selectFreqClip, Controller.menuAudio.clip);
        // The cursor is back on A after each pick: two Lefts give A→G→F, and three Rights give
        // A→B→C→D.
        Keys(KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.Space);
        Keys(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Space);
        Assert.Equal(new[] { "A", "F", "D" }, new[] { "PlayerWave1Note", "PlayerWave2Note", "PlayerWave3Note" }.Select(Text));
        Assert.Equal("BOOST", Text("PlayerWave2Percent"));
        Assert.Equal("BoostAnim", Get<Animator>("PlayerWave1").stateName);
        Assert.Equal("BoostAnim", Get<Animator>("PlayerWave3").stateName);

        EngineLoop.Run(0.4f);
        Assert.Equal(440.0, Pitch(), 0);
        EngineLoop.Run(1.6f);
        // F boosts both neighbours by 1.1: A in slot one gives anger 0.13 × 1.1 = 0.143, and D in
        // slot three gives happiness 0.11 × 1.1 = 0.121.
        Assert.Equal(0.143f, Ai.Anger, 3);
        Assert.Equal(0.121f, Ai.Happiness, 3);
    }

    [Fact]
    public void CreatureMood_SlidersAndAnimationFollowTheTurn()
    {
        LoadWonStage();
        // Anger of −0.5 means fear, which is larger than happiness at 0.3, so the mood is Fear; by
        // size, anger lies in the Medium band and happiness in Low.
        Ai.ApplyTurn(Turn(0.3f, -0.5f), 1f);
        Assert.Equal(EmotionType.Fear, Ai.CurrentEmotion);
        Assert.Equal(AIHandler.EmotionLevel.Medium, Ai.AngerLevel);
        Assert.Equal(AIHandler.EmotionLevel.Low, Ai.HappinessLevel);
        Assert.Equal(0.5f, Get<Slider>("Fear").value);
        Assert.Equal(0f, Get<Slider>("Angry").value);
        Assert.Equal(0.3f, Get<Slider>("Happy").value);
        Assert.Equal("Fear", Get<Animator>("Enemy").stateName);

        // Neutrality 0.2 moves both values 0.2 toward zero: 0.3 becomes 0.1 and −0.5 becomes −0.3.
        Ai.ApplyTurn(Turn(0f, 0f, 0.2f), 1f);
        Assert.Equal(0.1f, Ai.Happiness, 5);
        Assert.Equal(-0.3f, Ai.Anger, 5);
    }

    [Fact]
    public void CreatureTurn_PicksForItsMood_ShowsOneByOne_AppliesAtEnemyMultiplier()
    {
        LoadWonStage();
        Ai.ApplyTurn(Turn(0.9f, 0f), 1f);
        Keys(KeyCode.Space, KeyCode.Space);
        // The player plays A, A, E. The repeated pair scores nothing, and E (neutrality) has the
        // third slot's 0.11, so happiness falls to 0.9 − 0.11 = 0.79.
        Keys(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Space);
        EngineLoop.Run(2f);
        Assert.Equal(0.79f, Ai.Happiness, 4);

        EngineLoop.Run(0.5f);
        Assert.Equal("D", Text("EnemyWave1Note"));
        Assert.Equal("", Text("EnemyWave2Note"));
        EngineLoop.Run(1.2f);
        // At 0.79, which is in the High band, the reply is D F D, so the middle enemy slot reads
        // BOOST.
        Assert.Equal(new[] { "D", "F", "D" }, new[] { "EnemyWave1Note", "EnemyWave2Note", "EnemyWave3Note" }.Select(Text));
        Assert.Equal("BOOST", Text("EnemyWave2Percent"));
        Assert.Equal(1f, Get<Text>("EnemyWave1Note").color.a);
        Assert.Equal(0.5f, Get<Text>("PlayerWave1Note").color.a);
        Assert.Equal(0.6f, Get<Image>("PlayerWave1Fade").color.a, 5);

        EngineLoop.Run(2.1f);
        // The reply's happiness is 0.13 × 1.1 + 0.11 × 1.1 = 0.264, scaled by the enemy multiplier
        // 0.2.
        Assert.Equal(0.79f + 0.2f * 0.264f, Ai.Happiness, 4);
        Press(KeyCode.RightArrow);
        Assert.Equal("B", Text("PlayerWave1Note"));
    }

    [Fact]
    public void Victory_ClipAndWinAnimation_Juice_Finish_Replay_ContinueToMap()
    {
        LoadWonStage();
        Ai.ApplyTurn(Turn(0f, 0.95f), 1f);
        Keys(KeyCode.Space, KeyCode.Space, KeyCode.Space);
        EngineLoop.Run(2f);
        Assert.Equal(AIHandler.EmotionLevel.Trigger, Ai.AngerLevel);
        Assert.Same(Ai.victoryAudioClip, Controller.menuAudio.clip);
        Assert.Equal("astronautReact", Get<Animator>("Player").stateName);
        Assert.False(Shown("FinishHud"));

        EngineLoop.Run(2f);
        // Stage 1 is listed only once, even though LoadWonStage had already added it.
        Assert.Equal("Collected 50 oz of Anger Juice!", Text("FinishResult"));
        Assert.Equal(0.5f, Data.AngryJuiceLevel);
        Assert.Equal(new[] { 1 }, Data.CompletedLevels);
        Assert.True(Shown("FinishHud"));
        Assert.Equal("Continue", Selected);
        Assert.Equal("A", Text("FinishNote"));

        // FinishNote is cleared 1.6 s later.
        EngineLoop.Run(1.6f);
        Assert.Equal("", Text("FinishNote"));
        Press(KeyCode.Return);
        Assert.Equal("MapScene", Scene);
    }

    [Fact]
    public void Pause_StopsTime_ResumesAFrameLater_RestartReloads_QuitQuits()
    {
        LoadWonStage();
        Press(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Shown("PauseHud"));
        Assert.False(Shown("GameHud"));
        Assert.Equal("Resume", Selected);

        // Resuming takes one more frame: the pause HUD still shows right after the second Escape.
        Press(KeyCode.Escape);
        Assert.True(Shown("PauseHud"));
        EngineLoop.Frame();
        Assert.True(Shown("GameHud"));
        Assert.Equal(1f, Time.timeScale);

        Press(KeyCode.Escape);
        Press(KeyCode.Return);
        EngineLoop.Frame();
        Assert.False(Shown("PauseHud"));

        var controller = Controller;
        Press(KeyCode.Escape);
        Click("Restart");
        Assert.Equal("Stage1", Scene);
        Assert.NotSame(controller, Controller);
        // After a restart from pause, timeScale is back at 1 one frame after the reload.
        EngineLoop.Frame();
        Assert.Equal(1f, Time.timeScale);

        Press(KeyCode.Escape);
        Click("Quit");
        Assert.True(EngineLoop.QuitRequested);
    }

    [Theory]
    [InlineData(1, 3)]
    [InlineData(2, 4)]
    [InlineData(3, 3)]
    [InlineData(4, 2)]
    [InlineData(5, 3)]
    [InlineData(6, 4)]
    public void StageDialogue_ShownUntilTheStageIsWon(int stage, int lines)
    {
        Load("Stage" + stage);
        Assert.True(Shown("SpeechPanel"));
        // Every line but the last keeps the panel up and the controller idle; the last Space hides
        // the panel and starts the duel.
        for (int line = 1; line < lines; line++)
        {
            Press(KeyCode.Space);
        }
        Assert.True(Shown("SpeechPanel"));
        Assert.False(Controller.IsUpdating);
        Press(KeyCode.Space);
        Assert.False(Shown("SpeechPanel"));
        Assert.True(Controller.IsUpdating);

        EngineLoop.Reset();
        LoadWonStage(stage);
        Assert.False(Shown("SpeechPanel"));
        Press(KeyCode.RightArrow);
        Assert.Equal("B", Text("PlayerWave1Note"));
    }

    [Fact]
    public void Map_JarsShowJuice_WonStagesGreyed_FirstUnwonSelected_PauseToggles_ButtonsLoad()
    {
        Data.AngryJuiceLevel = 1.5f;
        Data.SadJuiceLevel = 0.5f;
        Data.CompletedLevels.AddRange(new[] { 1, 2 });
        Load("MapScene");
        // Anger at 1.5 reads 100%, so the percent stops at a full jar; Sad at 0.5 reads 50% and
        // fills its slider halfway.
        Assert.Equal("100%", Text("AngerPercent"));
        Assert.Equal("50%", Text("SadPercent"));
        Assert.Equal(0.5f, Get<Slider>("SadJar").value);
        var manager = Get<MapManager>("MapManager");
        Assert.Equal(manager.completedColor, Get<Button>("Stage2").colors.normalColor);
        Assert.Equal(Color.white, Get<Button>("Stage3").colors.normalColor);
        Assert.Equal("Stage3", Selected);

        Press(KeyCode.Escape);
        Assert.True(Shown("PauseMenu"));
        Assert.Equal("Resume", Selected);
        Press(KeyCode.Escape);
        Assert.False(Shown("PauseMenu"));
        Assert.Equal("Stage3", Selected);

        Press(KeyCode.Return);
        Assert.Equal("Stage3", Scene);

        EngineLoop.Reset();
        Load("MapScene");
        Press(KeyCode.Escape);
        Click("Quit");
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void Win_AllJarsFull_LoadsWinScene_FadesIn_FinishGoesToMap()
    {
        Data.AngryJuiceLevel = Data.FearJuiceLevel = Data.HappyJuiceLevel = Data.SadJuiceLevel = 1f;
        Load("MapScene");
        Assert.Equal("WinScene", Scene);
        Assert.True(Data.GameCompleted);
        Assert.Equal(0f, Get<Text>("WinText").color.a);

        // Finish is selected after about five seconds, and the text and image are fully opaque a
        // second later.
        EngineLoop.Run(5.1f);
        Assert.Equal("Finish", Selected);
        EngineLoop.Run(1f);
        Assert.Equal(1f, Get<Text>("WinText").color.a);
        Assert.Equal(1f, Get<Image>("WinImage").color.a);

        // Finish needs one more frame, and the map then arrives with the secret ending flagged.
        Press(KeyCode.Return);
        EngineLoop.Frame();
        Assert.Equal("MapScene", Scene);
        Assert.True(Data.SecretEndingComing);

        EngineLoop.Reset();
        Load("WinScene");
        Click("Quit");
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void SecretEnding_FadesIn_ContinueShowsFinalImage_EscapeSpawnsTexts_QuitsAtSeventeenth()
    {
        Data.GameCompleted = true;
        Data.SecretEndingComing = true;
        Load("MapScene");
        Assert.Equal("SecretEnding", Scene);
        Assert.Equal("Continue", Selected);
        EngineLoop.Run(1.1f);
        Assert.True(Get<Text>("EndingText").color.a >= 1f);

        Press(KeyCode.Return, 1.1f);
        Assert.Equal(0f, Get<Text>("EndingText").color.a);
        Assert.False(Get<Button>("Continue").interactable);

        // Each of sixteen Escapes adds a NoEscape clone under FinalImage, each at its own x and at
        // a y between −200 and 200; the seventeenth Escape quits.
        for (int press = 0; press < 16; press++)
        {
            Press(KeyCode.Escape);
        }
        var texts = EngineLoop.Objects.Where(o => o.name == "NoEscape(Clone)").ToList();
        Assert.Equal(16, texts.Count);
        Assert.All(texts, t => Assert.Same(Find("FinalImage").transform, t.transform.parent));
        Assert.Equal(16, texts.Select(t => t.transform.localPosition.x).Distinct().Count());
        Assert.All(texts, t => Assert.InRange(t.transform.localPosition.y, -200f, 200f));
        Assert.False(EngineLoop.QuitRequested);
        Press(KeyCode.Escape);
        Assert.True(EngineLoop.QuitRequested);
    }

    /// <summary>The pitch of the tone mixed last, from the left channel's upward zero crossings.</summary>
    private static double Pitch()
    {
        // Count / 2 is the frame count of the interleaved stereo, so the window is the last 4800
        // frames (0.1 s at 48000 frames a second), and 2 × i is frame i's left sample.
        var audio = EngineLoop.AudioOutput;
        int frames = 4800, start = audio.Count / 2 - frames, crossings = 0;
        for (int i = start + 1; i < start + frames; i++)
        {
            if (audio[2 * (i - 1)] < 0f && audio[2 * i] >= 0f)
            {
                crossings++;
            }
        }
        // Upward crossings per 0.1 s give hertz, rounded to the nearest ten: 44 crossings give
        // 440.
        return Math.Round(crossings / (frames / 48000.0) / 10.0) * 10.0;
    }
}
