// Plays Unity's part: builds the game's one scene in code, runs its frames and turns typed commands into input.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Build sets these on every scene load, including reloads, so they always point at the newest
    /// scene's map and UI, which Main reads for the status line.
    /// </summary>
    static Map s_Map;
    static GameUI s_UI;

    /// <summary>
    /// Each input line runs some frames and then prints one status line. Sounds print during those
    /// frames, so they appear above the status line of the command that caused them.
    /// </summary>
    public static void Main()
    {
        // Load clears the object list and calls Build. The extra frame runs each active script's
        // Start and first Update before the first status line.
        Player.Load(Build);
        Player.Frame();
        // Starting from the empty string prints the state once before any input is read; the loop
        // ends when input returns null.
        for (string line = ""; line != null; line = Console.ReadLine())
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // One frame per command unless a case below changes it; an empty or unknown line runs
            // none and only reprints the status.
            int frames = 1;
            switch (words.FirstOrDefault())
            {
                case "start": s_UI.OnStartGame(); break;
                case "close": s_UI.HideBottle(); break;
                case "restart": s_UI.OnRestart(); break;
                // "wait N" runs N frames; a missing or non-numeric count throws from the index or
                // from int.Parse.
                case "wait": frames = int.Parse(words[1]); break;
                // Button 0 counts as pressed only during the next frame, since Player.Frame resets
                // buttonDown to -1 at its end. "click 0 20" puts the pointer on the North
                // lighthouse.
                case "click": Input.buttonDown = 0; Point(words); break;
                // For "key T 15 15" the slice starts at T, so Point reads 15 and 15. An unknown
                // key name leaves keyDown as KeyCode.None.
                case "key": Enum.TryParse(words[1], out Input.keyDown); Point(words[1..]); break;
                default: frames = 0; break;
            }
            for (int i = 0; i < frames; i++)
            {
                Player.Frame();
            }
            Vector3 ship = s_Map.m_Ship.transform.position;
            // Names only the first lighthouse whose light object is active, using its GameObject
            // name through Component.ToString.
            Lighthouse lit = s_Map.m_Lighthouses.FirstOrDefault(l => l.m_Light.activeSelf);
            // Invariant formatting keeps a dot and one decimal, e.g. "ship (0.9, 0.0) light East";
            // each visible screen then appends its part.
            Console.WriteLine(FormattableString.Invariant($"ship ({ship.x:0.0}, {ship.y:0.0}) light {lit?.ToString() ?? "none"}")
                + (s_UI.m_TitleScreen.gameObject.activeSelf ? " | title" : "")
                + (s_UI.m_BottlePanel.gameObject.activeSelf ? " | bottle: " + s_UI.m_BottleText.text : "")
                + (s_UI.m_FinalScreen.gameObject.activeSelf ? " | final:\n" + s_UI.m_FinalText.text : ""));
        }
    }

    /// <summary>
    /// The stub camera's ScreenToWorldPoint only adds the camera's position, and the camera stays
    /// at the origin, so these numbers act as world coordinates.
    /// </summary>
    static void Point(string[] words) => Input.mousePosition = new Vector3(int.Parse(words[1]), int.Parse(words[2]), 0);

    /// <summary>
    /// Player.Of skips inactive objects, so their scripts, colliders and bodies take no part in
    /// frames until they are activated.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, bool active = true)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y, 0);
        gameObject.SetActive(active);
        return gameObject;
    }

    /// <summary>
    /// Overlaps count when the distance between centres is below the sum of both radii, e.g. the
    /// ship (0.5) and a lighthouse (1) touch closer than 1.5 units.
    /// </summary>
    static T Solid<T>(string name, float x, float y, float radius = 0.5f) where T : Component, new()
    {
        var gameObject = Make(name, x, y);
        gameObject.AddComponent<Collider2D>().radius = radius;
        return gameObject.AddComponent<T>();
    }

    static AudioSource Sound(string name) => Make(name).AddComponent<AudioSource>();

    /// <summary>
    /// Screens start hidden. The GameObject constructor already added a Transform, so transform
    /// still returns that one and this RectTransform is a separate component.
    /// </summary>
    static RectTransform Screen(string name) => Make(name, active: false).AddComponent<RectTransform>();

    /// <summary>
    /// Each (time, arg) pair becomes an event that calls OnEvent(arg) on the object's scripts when
    /// Advance steps past that time. At 0.02 s per frame, an event at 0.5 s fires about 25 frames
    /// after Play.
    /// </summary>
    static Animation Clip(GameObject gameObject, float length, params (float, string)[] events)
    {
        var animation = gameObject.AddComponent<Animation>();
        animation.state.length = length;
        animation.events = events.Select(e => (e.Item1, "OnEvent", e.Item2)).ToArray();
        return animation;
    }

    static void Build()
    {
        Make("Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";

        var ship = Solid<Ship>("Ship", 0, 0);
        ship.gameObject.tag = "Player";
        ship.m_RigidBody = ship.gameObject.AddComponent<Rigidbody2D>();
        ship.m_Particles = ship.gameObject.AddComponent<ParticleSystem>();
        ship.m_Skin = Make("Skin").transform;
        ship.m_Engine = Sound("engine");

        s_Map = Make("Map").AddComponent<Map>();
        s_Map.m_Ship = ship;
        s_Map.m_StartPoint = Make("Start Point").transform;
        s_Map.m_AudioSwitchOn = Sound("switch on");
        s_Map.m_AudioSwitchOff = Sound("switch off");
        s_Map.m_AudioFixed = Sound("fixed");
        // Fix is active but never starts by itself; its events reach scripts on its own object,
        // such as the listener added next.
        s_Map.m_AnimationFix = Clip(Make("Fix"), 2, (0.5f, "hideMonsters"), (1, "fixed"), (1.5f, "done"));
        s_Map.m_FixAnimListener = s_Map.m_AnimationFix.gameObject.AddComponent<AnimationEventListener>();
        // Death starts hidden, so its clip and particles stay out of frames until it is activated.
        s_Map.m_AnimationDeath = Clip(Make("Death", active: false), 0.5f);
        s_Map.m_ParticlesDeath = s_Map.m_AnimationDeath.gameObject.AddComponent<ParticleSystem>();
        // Four lighthouses sit 20 units out on each axis with radius 1. NameToLayer gives layer 1,
        // and OverlapPoint tests that layer's bit in its mask.
        s_Map.m_Lighthouses = new[] { ("North", 0, 20), ("East", 20, 0), ("South", 0, -20), ("West", -20, 0) }.Select(p =>
        {
            var lighthouse = Solid<Lighthouse>(p.Item1, p.Item2, p.Item3, 1);
            lighthouse.gameObject.layer = LayerMask.NameToLayer("Lighthouse");
            // The light is a separate object that starts hidden; its activeSelf is what the status
            // line reports.
            lighthouse.m_Light = Make(p.Item1 + " light", active: false);
            return lighthouse;
        }).ToList();
        s_Map.m_Obstacles = new[] { (-10, 0), (0, -10) }.Select(p =>
        {
            var obstacle = Solid<Obstacle>("Monster", p.Item1, p.Item2);
            obstacle.m_Animation = Clip(obstacle.gameObject, 1);
            // The roar is a child object, so GetComponentsInChildren's tree walk finds it but
            // GetComponent does not.
            obstacle.gameObject.children.Add(Sound("roar").gameObject);
            return obstacle;
        }).ToList();
        s_Map.m_Bottles = new[] { (0, 10, "Turn back."), (10, 0, "The lights went out."), (10, 10, "Follow the light.") }.Select(p =>
        {
            var bottle = Solid<Bottle>("Bottle", p.Item1, p.Item2);
            bottle.m_Text = p.Item3;
            bottle.m_Animation = Clip(bottle.gameObject, 1);
            // Because the clip is named bottleBob, the indexer returns the state for that name.
            // Loop and autoplay start the clip on the first frame its object is active and keep
            // wrapping time modulo the 1 s length.
            bottle.m_Animation.clip = "bottleBob";
            bottle.m_Animation.loop = bottle.m_Animation.playAutomatically = true;
            return bottle;
        }).ToList();
        // The harbour at (0, 16) has only a collider and a Trigger script.
        Solid<Trigger>("Harbour", 0, 16);

        s_UI = Make("GameUI").AddComponent<GameUI>();
        s_UI.m_TitleScreen = Screen("Title");
        s_UI.m_BottlePanel = Screen("Bottle Panel");
        s_UI.m_BottleText = s_UI.m_BottlePanel.gameObject.AddComponent<Text>();
        s_UI.m_BottleAnimation = Clip(s_UI.m_BottlePanel.gameObject, 0.5f);
        s_UI.m_FinalScreen = Screen("Final Card");
        GameObject card = s_UI.m_FinalScreen.gameObject;
        s_UI.m_FinalText = card.AddComponent<Text>();
        // Autoplay starts this clip on the first frame after the card screen turns active. It
        // fires envelope at 0.5 s and card_open at 1 s into scripts on the card.
        s_UI.m_FinalAnimation = Clip(card, 2, (0.5f, "envelope"), (1, "card_open"));
        s_UI.m_FinalAnimation.playAutomatically = true;
        s_UI.m_FinalListener = card.AddComponent<AnimationEventListener>();
        s_UI.m_AudioScroll = Sound("scroll");
        s_UI.m_AudioEnvelope = Sound("envelope");
        s_UI.m_AudioCardOpen = Sound("card open");
    }
}
