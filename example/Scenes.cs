using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds each scene of the game from the real classes, as the editor's scenes would hold them:
/// objects, tags, field values and button wiring. Texts the scenes would carry are placeholders.
/// </summary>
public static class Scenes
{
    public static readonly string[] DuelScenes = { "Tutorial", "Stage1", "Stage2", "Stage3", "Stage4", "Stage5", "Stage6" };

    public static void RegisterAll()
    {
        EngineLoop.RegisterScene("Title", Title);
        EngineLoop.RegisterScene("Tutorial", Duel<TutorialSequence>);
        EngineLoop.RegisterScene("Stage1", Duel<Stage1Scenario>);
        EngineLoop.RegisterScene("Stage2", Duel<Stage2Scenario>);
        EngineLoop.RegisterScene("Stage3", Duel<Stage3Scenario>);
        EngineLoop.RegisterScene("Stage4", Duel<Stage4Scenario>);
        EngineLoop.RegisterScene("Stage5", Duel<Stage5Scenario>);
        EngineLoop.RegisterScene("Stage6", Duel<Stage6Scenario>);
        EngineLoop.RegisterScene("MapScene", Map);
        EngineLoop.RegisterScene("WinScene", Win);
        EngineLoop.RegisterScene("SecretEnding", SecretEnding);
    }

    public static void Title()
    {
        Obj("EventSystem").AddComponent<EventSystem>();
        var sound = Obj("ButtonSound").AddComponent<SoundPlayer>();
        sound.source = sound.gameObject.AddComponent<AudioSource>();
        sound.clip = Clip("click", 0.2f);

        var controller = Obj("StartGameController").AddComponent<StartGameController>();
        controller.menu = Obj("Menu");
        Button("Start", controller.menu.transform, controller.ShowStory, sound);
        Button("Quit", controller.menu.transform, controller.QuitGame, sound);
        controller.storyText = Obj("Story");
        controller.storyText.AddComponent<Text>().text = "(story)";
        controller.storyText.SetActive(false);
        controller.continueButton = Button("Continue", controller.storyText.transform, controller.StartGame, sound).gameObject;

        Obj("Ship").AddComponent<ShipMove>();
        Obj("Decal").AddComponent<DecalDestroyer>();
    }

    public static void Duel<TScenario>() where TScenario : ScenarioEvent, new()
    {
        Obj("EventSystem").AddComponent<EventSystem>();

        var controllerObject = Obj("GameController");
        controllerObject.tag = "GameController";
        var controller = controllerObject.AddComponent<GameController>();
        controller.scenario = controllerObject.AddComponent<TScenario>();
        controller.menuAudio = controllerObject.AddComponent<AudioSource>();
        controller.switchFreqClip = Clip("switch", 0.1f);
        controller.selectFreqClip = Clip("select", 0.1f);
        var sine = Obj("SineAudio", controllerObject.transform);
        sine.AddComponent<AudioSource>();
        controller.audioGenerator = sine.AddComponent<SineAudioGenerator>();

        var hudObject = Obj("Hud");
        hudObject.tag = "Hud";
        var hud = hudObject.AddComponent<HudManager>();
        hud.gameHudParent = Obj("GameHud", hudObject.transform);
        hud.happySlider = Obj("Happy", hud.gameHudParent.transform).AddComponent<Slider>();
        hud.sadSlider = Obj("Sad", hud.gameHudParent.transform).AddComponent<Slider>();
        hud.angrySlider = Obj("Angry", hud.gameHudParent.transform).AddComponent<Slider>();
        hud.fearSlider = Obj("Fear", hud.gameHudParent.transform).AddComponent<Slider>();
        hud.playerWaveDisplay = WaveDisplay("Player", hud);
        hud.enemyWaveDisplay = WaveDisplay("Enemy", hud);

        hud.pauseHudParent = Obj("PauseHud", hudObject.transform);
        hud.defaultPausedButton = Button("Resume", hud.pauseHudParent.transform, hud.UnPauseGame).gameObject;
        Button("Restart", hud.pauseHudParent.transform, hud.RestartLevel);
        Button("Quit", hud.pauseHudParent.transform, hud.QuitGame);

        hud.finishHudParent = Obj("FinishHud", hudObject.transform);
        hud.finishWaveImage = Image("FinishWave", hud.finishHudParent.transform);
        hud.finishWaveNote = Text("FinishNote", hud.finishHudParent.transform);
        hud.finishResultText = Text("FinishResult", hud.finishHudParent.transform);
        hud.successButton = Button("Continue", hud.finishHudParent.transform, hud.LoadMapScene).gameObject;

        hud.speechDisplay = Obj("SpeechPanel", hudObject.transform).AddComponent<SpeechDisplay>();
        hud.speechDisplay.speakerImage = Image("Portrait", hud.speechDisplay.transform);
        hud.speechDisplay.speechText = Text("Speech", hud.speechDisplay.transform);
        hud.speechDisplay.mappings = new[]
        {
            new SpeechDisplay.SpeakerImageMapping { speaker = SpeechDisplay.SpeakerCharacters.AI, spriteImage = BlankSprite() },
            new SpeechDisplay.SpeakerImageMapping { speaker = SpeechDisplay.SpeakerCharacters.Navigator, spriteImage = BlankSprite() },
        };
        hud.speechDisplay.gameObject.SetActive(false);

        var enemy = Obj("Enemy");
        enemy.tag = "Enemy";
        enemy.AddComponent<Animator>();
        var ai = enemy.AddComponent<AIHandler>();
        ai.customMappings = new AIHandler.CustomSoundMap[0];
        ai.victoryAudioClip = Clip("victory", 2f);
        ai.animStates = Array.ConvertAll((EmotionType[])Enum.GetValues(typeof(EmotionType)),
            emotion => new AIHandler.EmotionAnimState { animState = emotion.ToString(), emotionType = emotion });

        var player = Obj("Player");
        player.tag = "Player";
        player.AddComponent<Animator>();
    }

    public static void Map()
    {
        Obj("EventSystem").AddComponent<EventSystem>();
        var map = Obj("MapManager").AddComponent<MapManager>();
        map.angerText = Jar("Anger");
        map.fearText = Jar("Fear");
        map.happyText = Jar("Happy");
        map.sadText = Jar("Sad");

        map.levelButtons = new Button[6];
        for (int index = 0; index < 6; index++)
        {
            var mapButton = Obj("Stage" + (index + 1)).AddComponent<MapButton>();
            mapButton.levelName = mapButton.name;
            map.levelButtons[index] = Button(mapButton.name, null, mapButton.ClickButton, null, mapButton.gameObject);
        }

        map.pauseMenu = Obj("PauseMenu");
        map.defaultPauseSelection = Button("Resume", map.pauseMenu.transform, map.HidePauseMenu).gameObject;
        Button("Quit", map.pauseMenu.transform, map.QuitGame);
        map.pauseMenu.SetActive(false);
    }

    public static void Win()
    {
        Obj("EventSystem").AddComponent<EventSystem>();
        var win = Obj("WinSceneManager").AddComponent<WinSceneManager>();
        win.fadeText = new[] { Text("WinText", win.transform, "(win text)") };
        win.fadeImages = new[] { Image("WinImage", win.transform) };
        win.finishButton = Button("Finish", null, win.LoadMapScene).gameObject;
        Button("Quit", null, win.QuitGame);
    }

    public static void SecretEnding()
    {
        Obj("EventSystem").AddComponent<EventSystem>();
        var ending = Obj("SecretEndingController").AddComponent<SecretEndingController>();
        ending.fadeInImages = new[] { Image("EndingImage", ending.transform) };
        ending.fadeInText = new[] { Text("EndingText", ending.transform, "(ending text)") };
        ending.fadeOutImages = ending.fadeInImages;
        ending.fadeOutText = ending.fadeInText;
        ending.finalImage = Image("FinalImage", ending.transform);
        ending.noEscapeTextPrefab = Obj("NoEscape");
        ending.noEscapeTextPrefab.AddComponent<Text>().text = "(no escape)";
        EngineLoop.MakePrefab(ending.noEscapeTextPrefab);
        ending.continueButton = Button("Continue", null, ending.OnContinue);
    }

    private static GameObject Obj(string name, Transform parent = null)
    {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent);
        return obj;
    }

    private static Text Text(string name, Transform parent, string text = "")
    {
        var label = Obj(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static Image Image(string name, Transform parent)
    {
        var image = Obj(name, parent).AddComponent<Image>();
        image.sprite = BlankSprite();
        return image;
    }

    private static Button Button(string name, Transform parent, UnityAction onClick, SoundPlayer sound = null, GameObject obj = null)
    {
        var button = (obj ?? Obj(name, parent)).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        if (sound != null)
        {
            button.onClick.AddListener(sound.PlaySound);
        }
        return button;
    }

    private static Sprite BlankSprite()
    {
        return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    }

    private static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * EngineLoop.SampleRate), 1, EngineLoop.SampleRate, false);
    }

    private static EmotionJar Jar(string emotion)
    {
        var jar = Obj(emotion + "Jar").AddComponent<EmotionJar>();
        jar.slider = jar.gameObject.AddComponent<Slider>();
        jar.percent = Text(emotion + "Percent", jar.transform);
        return jar;
    }

    private static WaveDisplay WaveDisplay(string side, HudManager hud)
    {
        var display = Obj(side + "Wave", hud.gameHudParent.transform).AddComponent<WaveDisplay>();
        display.hudManager = hud;
        display.waveBlocks = new WaveBlock[3];
        for (int index = 0; index < 3; index++)
        {
            string name = side + "Wave" + (index + 1);
            var block = Obj(name, display.transform).AddComponent<WaveBlock>();
            block.gameObject.AddComponent<Animator>();
            block.waveImage = Image(name + "Image", block.transform);
            block.waveNote = Text(name + "Note", block.transform);
            block.wavePercent = Text(name + "Percent", block.transform);
            block.waveAfterimage = Text(name + "Afterimage", block.transform);
            block.fadeImages = new[] { Image(name + "Fade", block.transform) };
            display.waveBlocks[index] = block;
        }
        return display;
    }
}
