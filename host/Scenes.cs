// The scenes the engine would load, built in code by the start program: each builder makes the
// objects and components that the scene's scripts look up or have wired in the inspector.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        // The levels that Application.LoadLevel may name, each with its builder (in the files under Scenes/).
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
        {
            ["FE_BootUp"] = BootUp,
            ["FE_PlayMovie"] = PlayMovie,
            ["FE_Mainmenu"] = Mainmenu,
            ["FE_MainMap"] = MainMap,
            ["FE_Loading"] = Loading,
            ["GameSettings"] = GameSettings,
            // The nights: one builder for all, the tutorial night told apart.
            ["01_GY_ZXY"] = () => Night(true),
            ["02_GY_Night1"] = () => Night(false),
            ["03_GY_Night2"] = () => Night(false),
            ["04_GY_Night3"] = () => Night(false),
            ["05_GY_Night4"] = () => Night(false),
            ["06_VL_Night1"] = () => Night(false),
            ["07_VL_Night2"] = () => Night(false),
            ["08_VL_Night3"] = () => Night(false),
            ["09_VL_Night4"] = () => Night(false),
            ["10_VL_Night5"] = () => Night(false),
            ["11_VL_Night6"] = () => Night(false),
            ["12_VL_Night7"] = () => Night(false),
            ["13_VL_Night8"] = () => Night(false),
            ["14_VL_Night9"] = () => Night(false),
            ["15_VL_Night10"] = () => Night(false),
            ["16_VL_Night11"] = () => Night(false),
            ["17_VL_Night12"] = () => Night(false),
            ["18_VL_Night13"] = () => Night(false),
            ["19_VL_Night14"] = () => Night(false),
            ["S1_GY_Arena"] = Survival,
        };

        /// <summary>Hands the scene builders to the engine's Application.LoadLevel.</summary>
        public static void Register()
        {
            Engine.SceneLoader = Load;
            // The project's layers, as its settings name them.
            foreach (PathfindingMap.UserLayer layer in Enum.GetValues(typeof(PathfindingMap.UserLayer)))
                Engine.LayerNames[(int)layer] = layer.ToString();
        }

        static void Load(string level)
        {
            Console.WriteLine("[level] " + level);
            Action build;
            if (builders.TryGetValue(level, out build)) build();
            else Debug.LogWarning("[host] no scene is built for level " + level);
        }

        /// <summary>A new object under parent, or at the root.</summary>
        public static GameObject Obj(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.parent = parent;
            return go;
        }

        /// <summary>A new object under parent with one component, returned for wiring.</summary>
        public static T Obj<T>(string name, Transform parent = null) where T : Component
        {
            return Obj(name, parent).AddComponent<T>();
        }
    }
}
