using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Engine and game state is static, as in Unity: each test starts from a fresh world (every static
    /// field of the stand-ins, the game and the example back to its first value), its own PlayerPrefs
    /// file, the same random numbers, and the console captured in Log.
    /// </summary>
    public abstract class World : IDisposable
    {
        readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        readonly TextWriter console = Console.Out;
        protected readonly StringWriter Log = new StringWriter();

        protected World()
        {
            Restart();
            Console.SetOut(Log);
        }

        static List<KeyValuePair<FieldInfo, object>> firstValues;

        /// <summary>As if the program started again on this device: statics back to their first values,
        /// PlayerPrefs reread from its file.</summary>
        protected void Restart()
        {
            if (firstValues == null)
            {
                firstValues = new List<KeyValuePair<FieldInfo, object>>();
                foreach (Type anchor in new[] { typeof(StandIn), typeof(UniversalData), typeof(Example.Assets) })
                    foreach (Type t in anchor.Assembly.GetTypes())
                    {
                        if (t.IsGenericTypeDefinition) continue;
                        RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (!f.IsLiteral && !f.IsInitOnly)
                                firstValues.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null), new Dictionary<object, object>(ReferenceEqualityComparer.Instance))));
                    }
            }
            foreach (var first in firstValues)
                first.Key.SetValue(null, Copy(first.Value, new Dictionary<object, object>(ReferenceEqualityComparer.Instance)));
            StandIn.PlayerPrefsPath = prefs;
            UnityEngine.Random.InitState(1);
        }

        /// <summary>A deep copy of the collections and the game's own objects; anything else is shared.</summary>
        static object Copy(object o, Dictionary<object, object> seen)
        {
            if (o == null) return null;
            Type t = o.GetType();
            bool own = t.Assembly == typeof(StandIn).Assembly || t.Assembly == typeof(UniversalData).Assembly;
            if (!t.IsArray && !own && t.Namespace != "System.Collections.Generic" && t != typeof(System.Collections.Hashtable)) return o;
            if (t.IsPrimitive || t.IsEnum || o is string || o is Delegate) return o;
            if (seen.TryGetValue(o, out object done)) return done;
            if (o is Array array)
            {
                var copy = (Array)array.Clone();
                seen[o] = copy;
                if (!t.GetElementType().IsPrimitive)
                    for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), seen), i);
                return copy;
            }
            object clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
            seen[o] = clone;
            for (Type k = t; k != null; k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(clone, Copy(f.GetValue(o), seen));
            return clone;
        }

        /// <summary>Frames for the given seconds.</summary>
        protected static void Run(float seconds) { StandIn.RunSeconds(seconds); }

        /// <summary>Frames until the condition holds, at most the given seconds.</summary>
        protected static void Until(Func<bool> done, float seconds = 30)
        {
            for (float t = 0; !done(); t += StandIn.FrameTime)
            {
                Assert.True(t < seconds, "timed out");
                StandIn.Frame();
            }
        }

        /// <summary>Frames, with a little real time between them, until a network answer makes the
        /// condition hold.</summary>
        protected static void UntilReal(Func<bool> done, int milliseconds = 10000)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.ElapsedMilliseconds < milliseconds, "timed out");
                StandIn.Frame();
                System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>Tests begin behind the licence check: the Loader's kept object and settings are
        /// built without it, the scenes registered, and a first frame run.</summary>
        protected static GameObject Behind()
        {
            Example.Scenes.Register();
            GameObject kept = null;
            StandIn.Build(() => kept = Example.Scenes.Boot());
            UnityEngine.Object.DontDestroyOnLoad(kept);
            StandIn.Frame();
            return kept;
        }

        protected static void Load(string scene)
        {
            if (scene == "Menu") LoadControl.StartLoad_Menu();
            else LoadControl.StartLoad_GameForever();
            Until(() => StandIn.ActiveScene == scene);
            StandIn.Frame();
        }

        /// <summary>Behind the licence check, the menu shown and interactive.</summary>
        protected static Menu_Manager Menu()
        {
            Behind();
            Load("Menu");
            Until(() => Ready(Menu_Manager.instance.main));
            return Menu_Manager.instance;
        }

        /// <summary>The menu again, by way of a match: a load of the menu from the menu does nothing.</summary>
        protected static void MenuAgain()
        {
            UniversalData.CurrentBot = Bots.Collection(BotsID.Bot_1);
            Load("Game");
            Load("Menu");
            Run(1);
        }

        /// <summary>Opens a menu panel and waits until it is shown and takes the pointer.</summary>
        protected static Block_UI_object Open(Menu_Manager menu, string panel)
        {
            Block_UI_object next = Find<Block_UI_object>(panel);
            menu.StateUpdate(next);
            Until(() => menu.current == next && Ready(next));
            return next;
        }

        /// <summary>Every element of the panel that takes the pointer is interactive.</summary>
        protected static bool Ready(Block_UI_object panel)
        {
            return panel.elemnts.All(e => e.Interactive || e.GetComponent<VR_UI_interface>() == null);
        }

        /// <summary>Turns the headset to look at a point.</summary>
        protected static void Look(Vector3 point)
        {
            Transform head = CamPlatformManager.getRatatedHead;
            head.rotation = Quaternion.LookRotation(point - head.position);
        }

        /// <summary>The device's button pressed, held until the click, and released.</summary>
        protected static void Click()
        {
            OVRInput.Press(OVRInput.Button.One);
            Run(0.5f);
            OVRInput.Release(OVRInput.Button.One);
            StandIn.Frame();
        }

        /// <summary>Gaze on a button and click it.</summary>
        protected static void Press(Component button)
        {
            Look(button.transform.position);
            Click();
        }

        protected static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
        }

        protected static T Find<T>(string name) where T : Component
        {
            foreach (T c in UnityEngine.Object.FindObjectsOfType<T>())
                if (c.name == name) return c;
            throw new InvalidOperationException("no active " + typeof(T).Name + " named " + name);
        }

        /// <summary>A script that threw fails the test, though the frames went on as in Unity.</summary>
        public void Dispose()
        {
            Console.SetOut(console);
            File.Delete(prefs);
            Assert.Empty(StandIn.Exceptions);
        }
    }
}
