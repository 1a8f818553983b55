/*
 * The shared helper's cinematics part: a LevelIntroNN / LevelOutroNN scene as the code reads
 * it — a scene root holding the Cinematics object (cinematicName = the story), APERSONS with one
 * CH_<NAME> per person the story uses (a Person with its DKAnimator clips, Mover, Fader, speech
 * bubble and waypoints), AS0–AS2, and the objects the story finds by name — entered as the Map's
 * level tokens do.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using I2.Loc;
using GC = Game.GC;

namespace Game.Tests
{
    public class StoryScene
    {
        public GameObject root;
        public Cinematics cin;
        public GameObject AS0, AS1, AS2;
        public Dictionary<string, Person> persons = new Dictionary<string, Person>();
    }

    public static partial class Fixture
    {
        public static StoryScene Story;

        // Registers the story scene: the persons (CH_MORTY ...), then whatever build adds in AS0.
        public static void StoryScene(string name, string[] persons, System.Action<StoryScene> build = null)
        {
            Story = null;
            Scene(name, () =>
            {
                var s = Story = new StoryScene();
                s.root = new GameObject(name);
                s.root.SetActive(false);
                Transform r = s.root.transform;
                s.cin = Go<Cinematics>("Cinematics", r);
                s.cin.cinematicName = name;
                s.cin.APERSONS = Go("APERSONS", r);
                s.cin.AS0 = s.AS0 = Go("AS0", r);
                s.cin.AS1 = s.AS1 = Go("AS1", r);
                s.cin.AS2 = s.AS2 = Go("AS2", r);
                s.AS1.SetActive(false);
                s.AS2.SetActive(false);
                s.cin.aclips = new AudioClip[0];
                foreach (string p in persons)
                    s.persons[p] = StoryPerson(p, s.cin.APERSONS.transform);
                build?.Invoke(s);
                s.root.SetActive(true);
            });
        }

        static readonly string[] Clips = { "MoveU", "MoveD", "MoveL", "MoveR", "MoveUSuitcase" };

        // CH_<NAME>/Person: two crossfading renderers, the pose and walk clips, three waypoints
        // 200 units apart, and a speech bubble.
        static Person StoryPerson(string ch, Transform parent)
        {
            Transform t = Go(ch, parent).transform;
            GameObject go = Go("Person", t, typeof(SpriteRenderer), typeof(DKAnimator), typeof(Mover), typeof(Fader), typeof(Scaler), typeof(Rotator));
            Person p = go.AddComponent<Person>();
            p.Name = ch.Substring(3, 1) + ch.Substring(4).ToLower();	// CH_MORTY -> Morty
            p.srPerson = go.GetComponent<SpriteRenderer>();
            p.dka = go.GetComponent<DKAnimator>();
            p.mover = go.GetComponent<Mover>();
            p.fader = go.GetComponent<Fader>();
            p.scaler = go.GetComponent<Scaler>();
            p.rotator = go.GetComponent<Rotator>();
            p.dka.srs = new SpriteRenderer[2];
            for (int i = 0; i < 2; i++)
            {
                p.dka.srs[i] = SpriteGo("SR" + i, go.transform).GetComponent<SpriteRenderer>();
                p.dka.srs[i].gameObject.AddComponent<Fader>();
            }
            p.dka.goAClips = Go("AClips", go.transform);
            var names = new List<string>(Clips);
            for (int i = 1; i <= 20; i++) names.Add("Pose" + i.ToString("d2"));
            foreach (string n in names)
                Go<DKAnimationClip>(n, p.dka.goAClips.transform).spFrames = new[] { GameHost.Boot.Blank() };
            p.AWaypoint = Go("AWaypoint", t).transform;
            for (int i = 0; i < 3; i++)
                Go("WP" + i, p.AWaypoint).transform.localPosition = new Vector3(600f + 200f * i, -800f);
            p.ABubble = Go("ABubble", go.transform).transform;
            SpeechBubble sb = Go<SpeechBubble>("Bubble", p.ABubble);
            sb.dssBG = Go<DKSlicedSprite>("BG", sb.transform);
            sb.dssBG.texture = new Texture2D(64, 64);
            sb.dssBG.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Sprites/Default"));
            sb.tmptText = Go("Text", sb.transform, typeof(TextMeshPro), typeof(Localize)).GetComponent<TextMeshPro>();
            sb.fader = sb.gameObject.AddComponent<Fader>();
            sb.fader.objs = new[] { sb.dssBG.gameObject, sb.tmptText.gameObject };
            sb.goTailSpeech = SpriteGo("TailSpeech", sb.transform);
            sb.faderTailSpeech = sb.goTailSpeech.AddComponent<Fader>();
            sb.goTailThought = SpriteGo("TailThought", sb.transform);
            sb.faderTailThought = sb.goTailThought.AddComponent<Fader>();
            return p;
        }

        // Enters the story of level l as Map.OnClickedLevel does (intro), or as Level.LevelDone
        // leaves a level (outro).
        public static void EnterStory(int l, bool intro = true)
        {
            GC gc = GC.Instance;
            gc.nextgs = GS.GS_PLAYING; gc.nextss = SS.SS_PLAYING_LEVELINIT; gc.nextphase = 0;
            gc.curlevel = l;
            if (intro) gc.LoadScene("LevelIntro" + l.ToString("d2"), true);
            else gc.LoadScene("LevelOutro" + l.ToString("d2"), false, 0.8f);
        }

        // Waits for the person's next line and returns its term.
        public static string NextLine(string ch)
        {
            Xunit.Assert.True(Until(() => Story != null && Story.persons[ch].sbBubble.phase >= 10, 20f));
            return Story.persons[ch].sbBubble.loc.Term;
        }
    }
}
