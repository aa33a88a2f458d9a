using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.SceneKit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Every test starts on a clean engine: empty scene, prefs, time and input.</summary>
    public abstract class EngineTest
    {
        protected EngineTest() => Engine.Reset();

        protected static Text Label(string name, GameObject parent = null) => Add<Text>(Obj(name, parent));
        protected static Slider Bar(string name, GameObject parent = null) => Add<Slider>(Obj(name, parent), s => s.maxValue = 5);
        protected static GameObject Hidden(string name, GameObject parent = null) => Inactive(Obj(name, parent));

        /// <summary>Loads a scene whose objects the build makes, then runs one frame.</summary>
        protected static void Scene(string name, Action build)
        {
            Engine.Load(name, build);
            Engine.Run(0.02f);
        }
    }
}
